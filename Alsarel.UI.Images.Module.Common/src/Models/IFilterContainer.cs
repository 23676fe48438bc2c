/*
 * Contract for a filter container that wraps a depth effect container with a name, mask and effect
 * collections, a blend amount and mode, and flags for solo, enabled and mask inversion.
 */
#region Namespaces

using System.Collections.ObjectModel;
using Alsarel.UI.Common;

#endregion

namespace Alsarel.UI.Models
{
    public interface IFilterContainer
    {
        IDepthFxContainer Container { get; set; }
        string ContainerName { get; set; }
        ObservableCollection<FilterMask> Masks { get; set; }
        ObservableCollection<FilterEffect> Effects {get; set;}
        int Blend { get; set; }
        BlendMode BlendingMode { get; set; }
        bool IsSolo { get; set; }
        bool IsEnabled { get; set; }
        bool InvertMask { get; set; }
    }
}
