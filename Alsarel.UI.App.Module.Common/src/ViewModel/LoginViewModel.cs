/*
 * Backs the sign-in view. Email and password entries are validated as they change, and
 * SignInCommand is enabled only for a well-formed address and a password of at least seven
 * characters while no sign-in is running. Signing in hands the credentials to the library
 * provider. Progress comes back through LoggingInEvent as an operation whose State is watched
 * until Done; then the view closes if the server library reports LoggedIn and shows an error
 * otherwise. Facebook sign-in builds a login URI, lets the view host it, then signs in with the
 * token held by the app model.
 */
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
  using Alsarel.Resources.Common.Properties;
  public class LoginViewModel : ViewModelBase, ILoginViewModel, INotifyPropertyChanged, IFacebookLoginViewModel
  {
    #region Fields

    IUnityContainer _container;

    bool _showLoginView;
    string _emailAddress = string.Empty;
    string _emailValidationMsg = string.Empty;
    string _password = string.Empty;
    bool _validEmail;
    bool _validPwd;
    IAppModel _appModel;
    ILibraryProvider _libraryProvider;
    string _facebookLoginUri = string.Empty;
    string _facebookToken = string.Empty;
    bool _iSFacebookLoggedIn;

    /// <summary>
    /// Kept in a field so the same delegate can be detached from the operation once it reaches
    /// Done.
    /// </summary>
    PropertyChangedEventHandler _opStateChangedHandler;
    /// <summary>
    /// The operation currently being watched; null when none is.
    /// </summary>
    IOperationStatus _loginOp;
    #endregion
    #region Properties
    public string Password
    {
      get
      {
        return _password;
      }
      set
      {
        if (_password != value)
        {
          _password = value;
          OnPropertyChanged("Password");
          // Every password change revalidates it and refreshes SignInCommand.
          ValidatePass();
        }
      }
    }

    public string EmailValidationMessage
    {
      get
      {
        return _emailValidationMsg;
      }
      set
      {
        if (_emailValidationMsg != value)
        {
          _emailValidationMsg = value;
          OnPropertyChanged("EmailValidationMessage");
        }
      }
    }

    /// <summary>
    /// Setting the address does not validate it; _validEmail changes only when
    /// ValidateTextChangeCommand runs OnValidateText.
    /// </summary>
    public string EmailAddress
    {
      get
      {
        return _emailAddress;
      }
      set
      {
        if (_emailAddress != value)
        {
          _emailAddress = value;
          OnPropertyChanged("EmailAddress");
        }
      }
    }

    bool _agreeToTerms;
    public bool AgreeToTerms
    {
      get
      {
        return _agreeToTerms;
      }
      set
      {
        if (_agreeToTerms != value)
        {
          _agreeToTerms = value;
          OnPropertyChanged("AgreeToTerms");
          SignInCommand.RaiseCanExecuteChanged();
        }
      }
    }

    public ILoginView View { get; set; }

    public AppCommand<object> CancelPostCommand { get; set; }
    public AppCommand<object> SignInCommand { get; set; }
    public AppCommand<object> ValidateTextChangeCommand { get; set; }
    public AppCommand<object> FacebookLoginCommand { get; set; }

    public bool ShowView
    {
      get
      {
        return _showLoginView;
      }
      set
      {
        if (_showLoginView != value)
        {
          _showLoginView = value;
          OnPropertyChanged("ShowView");
        }
      }
    }

    public string FacebookLoginUri
    {
      get
      {
        return _facebookLoginUri;
      }
      set
      {
        if (_facebookLoginUri != value)
        {
          _facebookLoginUri = value;
          OnPropertyChanged("FacebookLoginUri");
        }
      }
    }

    public string FacebookToken
    {
      get
      {
        return _facebookToken;
      }
      set
      {
        if (_facebookToken != value)
        {
          _facebookToken = value;
          // Any non-empty token counts as logged in to Facebook; only such a token is copied to
          // the app model, so setting an empty token leaves the stored one in place.
          IsFacebookLoggedIn = (_facebookToken != null && _facebookToken.Length > 0);
          if (IsFacebookLoggedIn)
          {
            _appModel.FacebookToken = _facebookToken;
          }
          OnPropertyChanged("FacebookToken");
        }
      }
    }
    public bool IsFacebookLoggedIn
    {
      get
      {
        return _iSFacebookLoggedIn;
      }
      set
      {
        if (_iSFacebookLoggedIn != value)
        {
          _iSFacebookLoggedIn = value;
          OnPropertyChanged("IsFacebookLoggedIn");
        }
      }
    }

    bool _isLoggingIn;
    /// <summary>
    /// True while a sign-in operation is in progress; CanSignIn refuses while it is set.
    /// </summary>
    public bool LoggingIn
    {
      get
      {
        return _isLoggingIn;
      }
      set
      {
        if (_isLoggingIn != value)
        {
          _isLoggingIn = value;
          OnPropertyChanged("LoggingIn");
          SignInCommand.RaiseCanExecuteChanged();
        }
      }
    }

    bool _showError;
    public bool ShowError
    {
      get
      {
        return _showError;
      }
      set
      {
        if (_showError != value)
        {
          _showError = value;
          OnPropertyChanged("ShowError");
          SignInCommand.RaiseCanExecuteChanged();
        }
      }
    }
    #endregion
    #region Constructor
    public LoginViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, ILoginView view, IAppModel appModel, ILibraryProvider libraryProvider)
      : base(eventAggr, regMgr)
    {
      _container = container;
      _appModel = appModel;
      // _appModel must be assigned first because the FacebookToken setter writes to it; a stored
      // non-empty token marks this view model as logged in from the start.
      FacebookToken = _appModel.FacebookToken;
      View = view;
      View.ViewModel = this;
      _libraryProvider = libraryProvider;
      // The delegate is created once so that adding and removing it refer to the same instance.
      _opStateChangedHandler = new PropertyChangedEventHandler(op_PropertyChanged);

      CancelPostCommand = new AppCommand<object>(OnCancelCommand);
      SignInCommand = new AppCommand<object>(OnSignInCommand, CanSignIn);
      ValidateTextChangeCommand = new AppCommand<object>(OnValidateText);
      FacebookLoginCommand = new AppCommand<object>(OnFacebookLoginCommand);

      // Handlers run on the UI thread, so they can set bound properties directly.
      EventAggregator.GetEvent<UserLoginEvent>().Subscribe(ShowLogin, ThreadOption.UIThread);
      EventAggregator.GetEvent<LoggingInEvent>().Subscribe(OnLoggingIn, ThreadOption.UIThread);
      EventAggregator.GetEvent<LoggingInFailureEvent>().Subscribe(OnLoggingInFailure, ThreadOption.UIThread);
    }
    #endregion

    #region Public Functions
    public void ShowLogin()
    {
      ShowView = true;
    }

    public bool ShowFacebookLogin()
    {
      bool ret = false;
      ret = FacebookLogin();
      return ret;
    }
    #endregion
    #region Private Functions
    void Close()
    {
      // Clearing the password through its setter also resets _validPwd, so sign-in stays disabled
      // when the view is shown again.
      Password = string.Empty;
      ShowView = false;
    }
    void ValidatePass()
    {
      _validPwd = false;
      // Length must exceed 6: "abcdef" is rejected, "abcdefg" accepted.
      if (Password.Length > 6)
      {
        _validPwd = true;
      }
      SignInCommand.RaiseCanExecuteChanged();
    }

    bool FacebookLogin()
    {
      bool ret = false;
      try
      {
        // The server library builds the URI around the redirect address given here, and the view
        // then hosts it.
        FacebookLoginUri = _appModel.ServerLibrary.GenerateFacebookLoginUri("https://www.facebook.com/connect/login_success.html");
        if (View.LoginFacebook(FacebookLoginUri))
        {
          ret = true;
          // Signs in with the app model's token, which the FacebookToken setter updates whenever a
          // non-empty token is set.
          _libraryProvider.LoginWithFacebookToken(_appModel.ServerLibrary, _appModel.FacebookToken);
        }
        else
        {
          ret = false;
        }
      }
      catch (Exception)
      {
        IAlertViewModel vm = _container.Resolve<IAlertViewModel>();
        vm.MyContext = this;
        vm.AlertButtons = AlertButton.OK;
        vm.Caption = Resources.GeneralErrorCaption;
        vm.Message = Resources.LoginWithFBTokenFailedCaption;
        vm.ShowAlert();
        ret = false;
      }
      return ret;
    }

    void OnFacebookLoginCommand(object param)
    {
      FacebookLogin();
    }

    void OnValidateText(object arg)
    {
      _validEmail = false;
      EmailValidationMessage = string.Empty;

      // An empty address leaves _validEmail false but shows no message.
      if (!string.IsNullOrEmpty(EmailAddress))
      {
        string pattern = @"^([^.@]+)(\.[^.@]+)*@([^.@]+\.)+([^.@]+)$";
        Regex regex = new Regex(pattern);
        if (!(regex.IsMatch(EmailAddress)))
        {
          _validEmail = false;
          EmailValidationMessage = Resources.InvalidEmail;
        }
        else
        {
          _validEmail = true;
          EmailValidationMessage = string.Empty;
        }
      }
      SignInCommand.RaiseCanExecuteChanged();
    }

    #endregion

    #region Event Handlers
    void OnCancelCommand(object arg)
    {
      // Cancel clears the address and any error before closing, and Close clears the password.
      EmailAddress = string.Empty;
      SignInCommand.RaiseCanExecuteChanged();
      ShowError = false;
      Close();
    }

    void OnSignInCommand(object arg)
    {
      // The provider's result is not used here; the outcome reaches OnLoggingIn and
      // OnLoggingInFailure through their events.
      _libraryProvider.LoginWithUserCredentials(_appModel.ServerLibrary, EmailAddress, Password);
    }

    bool CanSignIn(object param)
    {
      return (!LoggingIn && _validEmail && _validPwd);
    }

    /// <summary>
    /// An operation that is already complete closes the view at once. Otherwise the handler waits
    /// for State to change to Done. A null operation only clears the busy flag.
    /// </summary>
    void OnLoggingIn(IOperationStatus op)
    {
      _loginOp = op;
      if (_loginOp != null)
      {
        if ((_loginOp != null) && (_loginOp.State != NGOperationState.Done))
        {
          LoggingIn = true;
          // Watches the operation for State changes; op_PropertyChanged detaches again at Done.
          _loginOp.PropertyChanged += _opStateChangedHandler;
        }
        else
        {
          LoggingIn = false;
          Close();
        }
      }
      else
      {
         LoggingIn = false;
      }
    }

    void OnLoggingInFailure(Exception ex)
    {
      ShowError = true;
    }

    void op_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The property name is matched case-insensitively; other property changes are ignored.
      if(e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase))
      {
        if((sender as IOperationStatus).State == NGOperationState.Done)
        {
          // Detaches and forgets the operation before acting, so a later State change does not run
          // this again.
          _loginOp.PropertyChanged -= this._opStateChangedHandler;
          _loginOp = null;
          LoggingIn = false;
          if(_appModel.ServerLibrary.LoggedIn)
          {
            // Posted to the application dispatcher at Send priority, so Close or ShowError runs on
            // the UI thread whichever thread raised the change.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(delegate() {Close();}));
          }
          else
          {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(delegate() { ShowError = true; }));
          }
        }
      }
    }

    void ShowLogin(AlsarelUIEventArgs eventArgs)
    {
      // Only requests whose context IsValidContext accepts open this view.
      if (IsValidContext(eventArgs.Context))
      {
        ShowView = true;
      }
    }
    #endregion
    #region ILoginViewModel Members

    object ILoginViewModel.MyContext
    {
      get { return this.MyContext; }
      set { this.MyContext = value; }
    }
    #endregion
  }
}
