/*
 * Names a picture filter, an image file and a post-filter name, all settable strings.
 */
namespace Alsarel.UI.Models
{
    public interface IPictureFilter
    {
        string Name { get; set; }
        string ImageFile { get; set; }
        string PostFilterName { get; set; }
    }
}
