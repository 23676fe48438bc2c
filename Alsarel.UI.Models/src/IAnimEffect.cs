/*
 * Describes an animation effect by name, image file, effect value and description.
 */
namespace Alsarel.UI.Models
{
	public interface IAnimEffect
	{
        string Name { get; set; }
        string ImageFile { get; set; }
        NGAnimationEffect Effect { get; set; }
        string Description { get; set; }
    }
}
