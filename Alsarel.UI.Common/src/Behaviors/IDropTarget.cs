namespace Alsarel.UI.Common.Behaviors
{
    /// <summary>
    /// The data context that dragged data is dropped on (see DragDropHelper). isMove is true when
    /// the items leave the source.
    /// </summary>
    public interface IDropTarget
    {
        void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds);
        void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds);
        bool IsInsertInto(object parentContext, object dataToDrop);
        bool IsInsertBefore { get; }
        bool IsSameContainerDrop();
        bool CanImportInto { get; }
        bool IsImportInto(IDragSource ds);
    }
}
