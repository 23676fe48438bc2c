namespace Alsarel.UI.Common.Interfaces
{
    /// <summary>
    /// A dialog view: ShowView opens it for the given context and returns when it closes.
    /// </summary>
    public interface IPopupView
    {
        bool ShowView(object vmContext);
        void CloseView();
    }
}
