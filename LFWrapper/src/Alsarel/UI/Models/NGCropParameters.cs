/*
 * Holds five crop values as floats, cropAng plus top, left, bottom and right, each stored in a
 * field and returned unchanged by a public property. No setter checks ranges, edge order or NaN,
 * so any float written is read back as is, and a new instance starts with all five at 0.
 */
namespace Alsarel.UI.Models
{
    public class NGCropParameters
    {
        float m_cropAng;
        float m_cropTop;
        float m_cropLeft;
        float m_cropBottom;
        float m_cropRight;
        /// <summary>
        /// No change notification is raised on set, unlike the IsVisible setters in NGAlbum and
        /// NGPicture.
        /// </summary>
        public float cropAng
        {
            get
            {
                return this.m_cropAng;
            }
            set
            {
                this.m_cropAng = value;
            }
        }
        public float cropTop
        {
            get
            {
                return this.m_cropTop;
            }
            set
            {
                this.m_cropTop = value;
            }
        }
        public float cropLeft
        {
            get
            {
                return this.m_cropLeft;
            }
            set
            {
                this.m_cropLeft = value;
            }
        }
        public float cropBottom
        {
            get
            {
                return this.m_cropBottom;
            }
            set
            {
                this.m_cropBottom = value;
            }
        }
        public float cropRight
        {
            get
            {
                return this.m_cropRight;
            }
            set
            {
                this.m_cropRight = value;
            }
        }
    }
}
