#region Namespaces

using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Undoable command that moves or copies effect data between containers.
    /// </summary>
    public interface IDfxEditCommand : IDfxCommand
    {
        /// <summary>
        /// The indexes mark positions within each container, so undo can put an item back where it
        /// was.
        /// </summary>
        FilterContainer SourceContainer { get; set; }
        FilterContainer TargetContainer { get; set; }
        int SourceIndex { get; set; }
        int TargetIndex { get; set; }
        FxData SourceItem { get; set; }
        FxData TargetItem { get; set; }
    }
}
