/*
 * A shell view that links to its view model and can close, show itself, or show a given URL.
 */
namespace Alsarel.UI.Models
{
    public interface IShellView
    {
        IShellViewModel ViewModel { get; set; }
        void CloseView();
        void ShowView();
        void ShowLink(string url);
    }
}
