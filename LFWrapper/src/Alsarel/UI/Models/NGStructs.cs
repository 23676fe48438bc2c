using System.Collections.Generic;

namespace Alsarel.UI.Models
{
    public struct NGPoint
    {
        public float m_x;
        public float m_y;
    }

    public struct NGPictureImageSize
    {
        public uint m_width;
        public uint m_height;
    }

    /// <summary>
    /// The shutter speed as a fraction of a second, numerator over denominator.
    /// </summary>
    public struct NGPictureFormattedShutterSpeed
    {
        public int numerator;
        public int denominator;
    }

    /// <summary>
    /// What to post and how: the pictures, their title and description, whether the post is
    /// public, and the form it takes on Facebook and on 500px.
    /// </summary>
    public class NGPostParams
    {
        public IList<IPicture> PicsToPost { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool MakePublic { get; set; }
        public NGFacebookContentType FBPostType { get; set; }
        public NGFiveHundredPxContentType FiveHundredPxPostType { get; set; }
    }
}
