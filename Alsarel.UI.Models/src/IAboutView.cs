/*
 * Lets callers attach a view model, show the about view, and close it.
 */
namespace Alsarel.UI.Models
{
    public interface IAboutView
    {
        IAboutViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }
}
