/*
 * Helpers for visual-tree lookup, finding positions in an IObservableNativeCollection by
 * enumeration, and scaling points between viewport, image and model coordinates, where model
 * coordinates are fractions of the image size.
 */
using System.Windows;
using System.Windows.Media;

namespace Alsarel.UI.Common
{
    public static class Extensions
    {
        public static T GetVisualChild<T>(this Visual referenceVisual) where T : Visual
        {
            Visual child = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceVisual); i++)
            {
                child = VisualTreeHelper.GetChild(referenceVisual, i) as Visual;
                if (child != null && child is T)
                    break;
                else if (child != null)
                {
                    // A failed subtree search sets child to null, so the loop moves on; if no
                    // child matches, null is returned.
                    child = (Visual)GetVisualChild<T>(child);
                    if (child != null && child is T)
                        break;
                }
            }
            return child as T;
        }

		public static int GetIndexOf<T>(this LFWrapper.IObservableNativeCollection<T> list, T itemToFind)
		{
			var index = -1;
			var i = 0;
			foreach (var item in list)
			{
				// Casting to object compares references; value types are boxed separately, so they
				// never match and -1 is returned.
				if ((object)item == (object)itemToFind)
				{
					index = i;
					break;
				}
				i++;
			}
			return index;
		}

		public static T GetItemAtIndex<T>(this LFWrapper.IObservableNativeCollection<T> list, int index)
		{
			// An index that is negative or not below the count leaves default(T).
			var item = default(T);
			var i = 0;
			foreach (var oitem in list)
			{
				if (i == index)
                {
					item = oitem;
                    break;
                }
                i++;
			}
			return item;
		}

        public static Point ViewportToImage(this Point pt, double scaleX, double scaleY)
        {
            // Inverse of ImageToViewport: viewport (200, 100) with scales 2 and 0.5 maps to image
            // (100, 200).
            return new Point(pt.X / scaleX, pt.Y / scaleY);
        }
        public static Point ImageToViewport(this Point pt, double scaleX, double scaleY)
        {
            return new Point(pt.X * scaleX, pt.Y * scaleY);
        }
        public static Point ModelToImage(this Point pt, Size imgSize)
        {
            // Model (0.5, 0.25) on an 800 by 600 image gives (400, 150); ImageToModel divides
            // back, and a zero size yields infinity or NaN, not an exception.
            return new Point(pt.X * imgSize.Width, pt.Y * imgSize.Height);
        }
        public static Point ImageToModel(this Point pt, Size imgSize)
        {
            return new Point(pt.X / imgSize.Width, pt.Y / imgSize.Height);
        }
        public static Point TransToViewport(this Point pt, Rect vpRect)
        {
            return new Point(pt.X + vpRect.X, pt.Y + vpRect.Y);
        }
    }
}
