namespace Alsarel.UI.Models
{
    using Alsarel.UI.Common;

    /// <summary>
    /// A mask of a filter container, as the picture view and the depth FX toolbar see it.
    /// </summary>
    public interface IFilterMask
    {
        FilterMaskType MaskType { get; }
        IFxRadialData GetRadialData();
        IFxMaskData GetMaskData();
    }
}
