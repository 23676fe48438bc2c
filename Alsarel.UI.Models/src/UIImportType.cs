/*
 * Import sources are a folder, chosen files, or a depth map, numbered 0 to 2.
 */
namespace Alsarel.UI.Models
{
    public enum UIImportType
    {
        Folder = 0,
        Files = 1,
        DepthMap = 2,
    }
}
