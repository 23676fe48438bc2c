/*
 * Pairs a picture to share with a title and a description string.
 */
namespace Alsarel.UI.Models
{
    public interface ISharePicture
    {
        IPicture LivingPicture { get; set; }
        string Title { get; set; }
        string Description { get; set; }
    }
}
