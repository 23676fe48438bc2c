namespace Alsarel.UI.Models
{
    /// <summary>
    /// This class represents the dialog button options available in the in-app alert view.
    /// </summary>
	public enum AlertButton
	{
		/// <summary>
		/// Each member names the set of buttons shown. Implicit values run 0 to 5, so reordering
		/// changes their numbers.
		/// </summary>
		Close,
		OK,
		OKCancel,
		ActionCancel,
		ActionClose,	
		YesNo
	}

    /// <summary>
    /// This class represents the aspect ratio style in the Image Editor.
    /// </summary>
	public enum AspectType
	{
		/// <summary>
		/// Original keeps the picture's own ratio. Custom allows any ratio.
		/// </summary>
		Original,
		Custom
	}

    /// <summary>
    /// This class represents the corners of a rectangle.
    /// </summary>
	public enum Corners
	{
		/// <summary>
		/// Listed clockwise starting from the top-left corner.
		/// </summary>
		TopLeft,
		TopRight,
		BottomRight,
		BottomLeft
	}

    /// <summary>
    /// This class represents the edges of a rectangle.
    /// </summary>
    public enum EdgeDragged
	{
		/// <summary>
		/// The four corners come first, in the same clockwise order as Corners, followed by the
		/// four edges.
		/// </summary>
		TopLeftCorner,
		TopRightCorner,
		BottomRightCorner,
		BottomLeftCorner,
		Left,
		Top,
		Right,
		Bottom
	}

}
