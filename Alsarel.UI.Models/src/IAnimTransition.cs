/*
 * Contract for a transition's name, image and icon files, and transition type.
 */
namespace Alsarel.UI.Models
{
	public interface IAnimTransition
    {
        string Name { get; set; }
        string ImageFile { get; set; }
        string IconFile { get; set; }
        NGPlaylistItemTransition TypeOfTransition { get; set; }
    }
}
