namespace Alsarel.UI.Models
{
    using Alsarel.UI.Common;

    /// <summary>
    /// An effect of a filter container, as the picture view and the depth FX toolbar see it.
    /// </summary>
    public interface IFilterEffect
    {
        FilterEffectType EffectType { get; }
    }
}
