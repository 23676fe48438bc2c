namespace Alsarel.UI.Common.Behaviors
{
    /// <summary>
    /// The data context of a list that pictures or items are dragged from (see DragDropHelper).
    /// </summary>
    public interface IDragSource
    {
        bool IsReadOnly { get; }
        bool CanMove { get; }
        void RemoveItems(object dataToMove);
        bool IsSameContext(object targetContext);
    }
}
