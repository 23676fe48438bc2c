/*
 * An About view's model: a context object plus show and close calls.
 */
namespace Alsarel.UI.Models
{
    public interface IAboutViewModel
    {
        object MyContext { get; set; }
        void ShowAbout();
        void Close();
    }
}
