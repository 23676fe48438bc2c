namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class represents a value object for a single animation effect of the effect list.
	/// </summary>
	public class AnimEffect : IAnimEffect
	{
		public string Name { get; set; }
		public string ImageFile { get; set; }
		public NGAnimationEffect Effect { get; set; }
		public string Description { get; set; }
	}
}
