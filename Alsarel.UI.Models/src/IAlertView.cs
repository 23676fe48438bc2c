/*
 * Alert view contract; ShowView takes a context and optionally a large-dialog flag, returning a
 * bool.
 */
namespace Alsarel.UI.Models
{
    public interface IAlertView
    {
        IAlertViewModel ViewModel { get; set; }
        // Methods
        void CloseView();
        bool ShowView(object MyContext);
        bool ShowView(object MyContext, bool useLargeDialog);
    }
}
