#region Namespaces

using Alsarel.UI.Common;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Undoable command of a depth effects session.
    /// </summary>
    public interface IDfxCommand
    {
        /// <summary>
        /// Undo must reverse exactly what Execute did, so one command can be undone and redone
        /// again and again.
        /// </summary>
        void Undo();
        void Execute();
        /// <summary>
        /// Stores the current value after a continuous adjustment.
        /// </summary>
        void UpdateNewValue();
        ModelBase DfxData { get; set; }
        IDepthFXSession CurrentSession { get; set; }
    }
}
