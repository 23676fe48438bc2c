/*
 * Exposes one settable Invert flag for mask data.
 */
namespace Alsarel.UI.Models
{
    public interface IFxMaskData
    {
        bool Invert { get; set; }
    }
}
