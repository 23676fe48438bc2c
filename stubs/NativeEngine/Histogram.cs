// Stands in for the native histograms behind NGHistogram and NGHistogramCollection (Alsarel.UI):
// the bins of the rendered picture, one histogram of 256 bins per colour channel, counted from the
// pixels the renderer last drew.
using System;

namespace Alsarel.UI
{
	public partial class NGHistogramCollection
	{
		internal const int BinCount = 256;

		public unsafe NGHistogramCollection()
		{
			m = (NGHistogramCollectionPrivate*)NativeEntryPoints.@new((ulong)sizeof(NGHistogramCollectionPrivate));
			m->data.count = 3 * BinCount;
			m->data.bins = (int*)NativeEntryPoints.@new((ulong)(3 * BinCount * sizeof(int)));
		}

		~NGHistogramCollection()
		{
			Dispose(false);
		}

		/// <summary>
		/// Counts the pixels of a 32-bit BGRA frame: red bins first, then green, then blue.
		/// </summary>
		internal unsafe void Count(byte* pixels, int width, int height, int stride)
		{
			int* bins = m->data.bins;
			for (int i = 0; i < m->data.count; i++)
			{
				bins[i] = 0;
			}
			for (int y = 0; y < height; y++)
			{
				byte* pixel = pixels + y * stride;
				for (int x = 0; x < width; x++, pixel += 4)
				{
					bins[pixel[2]]++;
					bins[BinCount + pixel[1]]++;
					bins[2 * BinCount + pixel[0]]++;
				}
			}
		}

		public virtual unsafe IHistogram getHistogram(NGHistogramComponent component)
		{
			return new NGHistogram(m->data.bins + (int)component * BinCount, BinCount);
		}
	}

	public partial class NGHistogram
	{
		internal unsafe NGHistogram(int* bins, int count)
		{
			NativeLayouts.HistogramBins source = new NativeLayouts.HistogramBins { bins = bins, count = count };
			m = (NGHistogramPrivate*)NativeEntryPoints.@new((ulong)sizeof(NGHistogramPrivate));
			NativeEntryPoints.CopyHistogramData(&m->data, &source);
		}

		~NGHistogram()
		{
			Dispose(false);
		}

		private unsafe void ReleaseNative()
		{
			NGHistogramPrivate* ptr = m;
			if (ptr != null)
			{
				NativeEntryPoints.FreeHistogramData(&ptr->data);
				NativeEntryPoints.delete(ptr);
			}
			m = null;
		}

		/// <summary>
		/// The value of the lowest bin that holds any pixel; 0 when none does.
		/// </summary>
		public virtual float GetMin()
		{
			for (int i = 0; i < GetBinCount(); i++)
			{
				if (GetAt(i) > 0)
				{
					return GetBinValue(i);
				}
			}
			return 0;
		}

		/// <summary>
		/// The value of the highest bin that holds any pixel; 0 when none does.
		/// </summary>
		public virtual float GetMax()
		{
			for (int i = GetBinCount() - 1; i >= 0; i--)
			{
				if (GetAt(i) > 0)
				{
					return GetBinValue(i);
				}
			}
			return 0;
		}

		public virtual unsafe int GetBinCount()
		{
			return m->data.count;
		}

		/// <summary>
		/// The number of pixels counted.
		/// </summary>
		public virtual int GetArea()
		{
			int area = 0;
			for (int i = 0; i < GetBinCount(); i++)
			{
				area += GetAt(i);
			}
			return area;
		}

		/// <summary>
		/// The pixels in the bin; 0 outside the bins (the chart reads one past the last).
		/// </summary>
		public virtual unsafe int GetAt(int index)
		{
			if (index < 0 || index >= m->data.count)
			{
				return 0;
			}
			return m->data.bins[index];
		}

		/// <summary>
		/// The channel value at the bin's centre, from 0 to 1.
		/// </summary>
		public virtual float GetBinValue(int index)
		{
			return (index + 0.5f) / GetBinCount();
		}

		public virtual int GetMaxValue()
		{
			int max = 0;
			for (int i = 0; i < GetBinCount(); i++)
			{
				max = Math.Max(max, GetAt(i));
			}
			return max;
		}

		public virtual int GetMinValue()
		{
			int min = int.MaxValue;
			for (int i = 0; i < GetBinCount(); i++)
			{
				min = Math.Min(min, GetAt(i));
			}
			return GetBinCount() == 0 ? 0 : min;
		}

		/// <summary>
		/// The first bin at which the bins up to it hold ratio of the pixels.
		/// </summary>
		public virtual int GetBinByRatio(float ratio)
		{
			float wanted = ratio * GetArea();
			int sum = 0;
			for (int i = 0; i < GetBinCount(); i++)
			{
				sum += GetAt(i);
				if (sum >= wanted)
				{
					return i;
				}
			}
			return GetBinCount() - 1;
		}
	}
}
