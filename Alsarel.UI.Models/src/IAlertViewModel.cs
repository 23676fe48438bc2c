using Alsarel.UI.Common.Events;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// A modal alert: caption, messages and buttons. ShowAlert blocks until the view closes, and
    /// SelectResult then tells whether the affirmative button was chosen.
    /// </summary>
    public interface IAlertViewModel
    {
        object MyContext { get; set; }
        string Caption { get; set; }
        string Message { get; set; }
        string SubMessage { get; set; }
        string Link { get; set; }
        string LinkText { get; set; }
        AlertButton AlertButtons { get; set; }
        bool SelectResult { get; set; }
        string ActionText { get; set; }
        object ActionToPublish { get; set; }
        AlsarelUIEventArgs ActionArgs { get; set; }
        string AlternateActionText { get; set; }
        object AlternateActionToPublish { get; set; }
        AlsarelUIEventArgs AlternateActionArgs { get; set; }

        void ShowAlert();
        void ShowAlert(bool useLargeDialog);
        void ShowAlert(INotification notification);
    }
}
