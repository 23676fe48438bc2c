namespace Alsarel.UI.App.Module.Common.ViewModel
{
    using Alsarel.UI.App.Module.Common.View;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Interface for login ViewModel.
    /// </summary>
    public interface ILoginViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the Login View.
        /// </summary>
        ILoginView View { get; set; }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        Object MyContext { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show view.
        /// </summary>   
        Boolean ShowView { get; set; }

        /// <summary>
        /// Shows the login.
        /// </summary>
        void ShowLogin();

        /// <summary>
        /// Shows the facebook's login.
        /// </summary>
        Boolean ShowFacebookLogin();
    }
}
