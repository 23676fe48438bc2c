// Stands in for the native histograms behind NGHistogram and NGHistogramCollection (Alsarel.UI):
// the bins of the rendered picture, one histogram per colour channel.
using System;

namespace Alsarel.UI
{
	public partial class NGHistogramCollection
	{
		public virtual IHistogram getHistogram(NGHistogramComponent component)
		{
			throw new NotImplementedException();
		}
	}

	public partial class NGHistogram
	{
		private unsafe void ReleaseNative()
		{
			NGHistogramPrivate* ptr = m;
			if (ptr != null)
			{
				Module1.aewa(&ptr->data);
				Module1.delete(ptr);
			}
			m = null;
		}

		public virtual float GetMin()
		{
			throw new NotImplementedException();
		}

		public virtual float GetMax()
		{
			throw new NotImplementedException();
		}

		public virtual int GetBinCount()
		{
			throw new NotImplementedException();
		}

		public virtual int GetArea()
		{
			throw new NotImplementedException();
		}

		public virtual int GetAt(int index)
		{
			throw new NotImplementedException();
		}

		public virtual float GetBinValue(int index)
		{
			throw new NotImplementedException();
		}

		public virtual int GetMaxValue()
		{
			throw new NotImplementedException();
		}

		public virtual int GetMinValue()
		{
			throw new NotImplementedException();
		}

		public virtual int GetBinByRatio(float ratio)
		{
			throw new NotImplementedException();
		}
	}
}
