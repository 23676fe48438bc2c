/*
 * Backs a modal alert dialog. It holds the caption, message, link and button texts the view binds
 * to, and raises a change notification only when a value actually changes. The constructor pairs
 * the view and view model both ways and wires five commands, each of which ends in CloseView.
 * CloseView records the answer in SelectResult, closes the view and may then open the stored link.
 * An alert is either filled in by hand before ShowAlert is called, or built from a notification
 * whose type id picks the button set, caption and message from the resources. Choosing a button
 * set also recomputes which button is the default.
 */
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Reflection;
using System.Diagnostics;
using System.Windows;


namespace Alsarel.UI.App.Module.Common.ViewModel
{
    using Alsarel.Resources.Common.Properties;
    /// <summary>
    /// The Alert view model is useful for displaying simple notifications in a view with a message and a set of buttons.
    /// Various alerts can be predefined, and alerts can be integrated with delegates to notify when "OK" is chosen.
    /// </summary>
    public class AlertViewModel : ViewModelBase, IAlertViewModel
    {
        /// <summary>
        /// The string fields start empty, not null. CloseView reads _link.Length, so the link must
        /// not be null when _openLinkOnClose is set.
        /// </summary>
        private string _caption = string.Empty;
        private string _message = string.Empty;
        private string _link = string.Empty;
        private string _linkText = string.Empty;
        private string _submessage = string.Empty;
        private string _actionText = string.Empty;
        private string _alternateActionText = string.Empty;

        
        /// <summary>
        /// Starts at the enum's default value. Assigning that same value to AlertButtons changes
        /// nothing, so the initial default flags below stay as they are.
        /// </summary>
        private AlertButton _alertButtons;
        private INotification _notification;
        private bool _showLink;
        private bool _CloseOnLink;
        /// <summary>
        /// Until a button set is chosen, both OK and Cancel report themselves as default. The
        /// AlertButtons setter replaces all four flags together.
        /// </summary>
        private bool _IsCancelDefault = true;
        private bool _IsOkDefault = true;
        private bool _IsNoDefault;
        private bool _IsYesDefault;
        /// <summary>
        /// Only the upload-complete notification case sets this flag. CloseView checks it to decide
        /// whether to open the link after a positive answer.
        /// </summary>
        private bool _openLinkOnClose;

        #region IViewModel Members

        /// <summary>
        /// Assigned once in the constructor. Every show and close call goes through it, so it must
        /// be non-null.
        /// </summary>
        public IAlertView View { get; set; }

        #endregion

        /// <summary>
        /// All five commands are created in the constructor and route to private handlers that each
        /// end in CloseView.
        /// </summary>
        public AppCommand<object> CloseCommand { get; set; }

        public AppCommand<object> CancelCommand { get; set; }

        public AppCommand<object> OKCommand { get; set; }

        public AppCommand<object> ActionCommand { get; set; }

        public AppCommand<object> AlternateActionCommand { get; set; }
        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>
        /// The caption.
        /// </value>
        public string Caption
        {
            get { return _caption; }
            set
            {
                // Setters compare before assigning, so bound views get a change event only on a
                // real change; setting the same text twice raises nothing.
                if (_caption != value)
                {
                    _caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sub message.
        /// </summary>
        /// <value>
        /// The sub message.
        /// </value>
        public string SubMessage
        {
            get { return _submessage; }
            set
            {
                if (_submessage != value)
                {
                    _submessage = value;
                    OnPropertyChanged("SubMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the one click hyperlink Link .
        /// </summary>
        /// <value>
        /// The Link.
        /// </value>
        public string Link
        {
            get { return _link; }
            set
            {
                if (_link != value)
                {
                    _link = value;
                    OnPropertyChanged("Link");
                    // ShowLink follows the link: "" or "   " gives false, and any text with a
                    // visible character gives true. Because this runs only inside the change
                    // check, reassigning the same link leaves ShowLink alone.
                    ShowLink = string.IsNullOrWhiteSpace(_link) ? false : true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the one hyperlink text to be displayed when the alert is shown.
        /// </summary>
        /// <value>
        /// The link text.
        /// </value>
        public string LinkText
        {
            get { return _linkText; }
            set
            {
                if (_linkText != value)
                {
                    _linkText = value;
                    OnPropertyChanged("LinkText");
                }
            }
        }

        /// <summary>
        /// Only stored and announced here. This class sets it true for upload-complete alerts and
        /// never reads it itself.
        /// </summary>
        public bool CloseOnLink
        {
            get
            {
                return _CloseOnLink;
            }
            set
            {
                if (_CloseOnLink != value)
                {
                    _CloseOnLink = value;
                    OnPropertyChanged("CloseOnLink");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 'ok' or 'yes' was selected by the user. Pass 'false' for 'cancel' or 'no'.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [select result]; otherwise, <c>false</c>.
        /// </value>
        public bool SelectResult {get; set;}

        /// <summary>
        /// Gets or sets the alert buttons to render.
        /// </summary>
        /// <value>
        /// The alert buttons.
        /// </value>
        public AlertButton AlertButtons
        {
            get { return _alertButtons; }
            set
            {
                if (_alertButtons != value)
                {
                    _alertButtons = value;
                    OnPropertyChanged("AlertButtons");

                    // set which button is the default
                    IsOkDefault = (_alertButtons == AlertButton.OK || _alertButtons == AlertButton.OKCancel);
                    // YesNo makes both Yes and No default at once. ActionCancel is the only set
                    // that makes Cancel default, and a set not named in these four checks leaves
                    // all four flags false.
                    IsYesDefault = (_alertButtons == AlertButton.YesNo);
                    // Cancel is the default only for ActionCancel; for every other button set it is
                    // switched off, even though it starts as true.
                    IsCancelDefault = (_alertButtons == AlertButton.ActionCancel);
                    IsNoDefault = (_alertButtons == AlertButton.YesNo);
                }
            }
        }

        /// <summary>
        /// Gets the property to indicate if 'No' is the deafult button.
        /// </summary>
        /// <value>
        /// true if it's default 
        /// </value>
        public bool IsNoDefault
        {
            get
            {
                return _IsNoDefault;
            }
            set
            {
                if (_IsNoDefault != value)
                {
                    _IsNoDefault = value;
                    OnPropertyChanged("IsNoDefault");
                }
            }
        }

        /// <summary>
        /// Gets the property to indicate if 'Cancel' is the deafult button.
        /// </summary>
        /// <value>
        /// true if it's default 
        /// </value>
        public bool IsCancelDefault
        {
            get
            {
                return _IsCancelDefault;
            }
            set
            {
                if (_IsCancelDefault != value)
                {
                    _IsCancelDefault = value;
                    OnPropertyChanged("IsCancelDefault");
                }
            }
        }


        /// <summary>
        /// Gets the property to indicate if 'Yes' is the deafult button.
        /// </summary>
        /// <value>
        /// true  if it's default 
        /// </value>
        public bool IsYesDefault
        {
            get
            {
                return _IsYesDefault;
            }
            set
            {
                if (_IsYesDefault != value)
                {
                    _IsYesDefault = value;
                    OnPropertyChanged("IsYesDefault");
                }
            }
        }

        /// <summary>
        /// Gets the property to indicate if 'Ok' is the deafult button.
        /// </summary>
        /// <value>
        /// true if it's default 
        /// </value>
        public bool IsOkDefault
        {
            get
            {
                return _IsOkDefault;
            }
            set
            {
                if (_IsOkDefault != value)
                {
                    _IsOkDefault = value;
                    OnPropertyChanged("IsOkDefault");
                }
            }
        }

        public bool ShowLink
        {
            get
            {
                return _showLink;
            }
            set
            {
                if (_showLink != value)
                {
                    _showLink = value;
                    OnPropertyChanged("ShowLink");
                }
            }
        }


        public string ActionText
        {
            get { return _actionText; }
            set
            {
                if (_actionText != value)
                {
                    _actionText = value;
                    OnPropertyChanged("ActionText");
                }
            }
        }
        /// <summary>
        /// Paired with ActionToPublish. OnActionCommand publishes these args only when both are
        /// set.
        /// </summary>
        public AlsarelUIEventArgs ActionArgs
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as object. Only a CompositePresentationEvent&lt;AlsarelUIEventArgs&gt; is
        /// published; any other value is ignored silently and the alert still closes.
        /// </summary>
        public object ActionToPublish
        {
            get;
            set;
        }

        public string AlternateActionText
        {
            get { return _alternateActionText; }
            set
            {
                if (_alternateActionText != value)
                {
                    _alternateActionText = value;
                    OnPropertyChanged("AlternateActionText");
                }
            }
        }

        /// <summary>
        /// Paired with AlternateActionToPublish, under the same rule as ActionArgs.
        /// </summary>
        public AlsarelUIEventArgs AlternateActionArgs
        {
            get;
            set;
        }

        /// <summary>
        /// Any object that is not a CompositePresentationEvent&lt;AlsarelUIEventArgs&gt; is ignored
        /// by OnAlternateActionCommand.
        /// </summary>
        public object AlternateActionToPublish
        {
            get;
            set;
        }

        /// <summary>
        /// Explicit interface implementation forwarding to the base class's MyContext, which every
        /// ShowView call passes to the view.
        /// </summary>
        object IAlertViewModel.MyContext
        {
            get { return MyContext; }
            set { MyContext = value; }
        }

        public AlertViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IAlertView view)
            : base(eventAggr, regMgr)
        {
            View = view;
            // The pairing is two-way: the alert keeps the view to show and close it, and the view
            // keeps this instance as its view model.
            View.ViewModel = this;
            CloseCommand = new AppCommand<object>(OnCloseCommand);
            CancelCommand = new AppCommand<object>(OnCancelCommand);
            OKCommand = new AppCommand<object>(OnOKCommand);
            ActionCommand = new AppCommand<object>(OnActionCommand);
            AlternateActionCommand = new AppCommand<object>(OnAlternateActionCommand);
        }

        /// <summary>
        /// Shows the alert.
        /// </summary>
        public void ShowAlert()
        {
            // Shows the alert with whatever properties were set beforehand. Nothing in this class
            // resets them between uses, so values from an earlier alert remain unless overwritten.
            View.ShowView(MyContext);
        }

        /// <summary>
        /// Shows the alert.
        /// </summary>
        public void ShowAlert(bool useLargeDialog)
        {
            // Same as ShowAlert(), but passes useLargeDialog straight through to the view.
            View.ShowView(MyContext, useLargeDialog);
        }

        /// <summary>
        /// Shows the alert.
        /// </summary>
        /// <param name="notification">The notification for which this alert should be displayed.</param>
        public void ShowAlert(INotification notification)
        {
            // The notification must be non-null, because GetAlertFromNotification reads its
            // TypeId; a null throws NullReferenceException there. The properties are filled in
            // before the view is shown, so the dialog opens with the new content.
            _notification = notification;
            GetAlertFromNotification();
            View.ShowView(MyContext);
        }

        /// <summary>
        /// Should be called to close an open alert. Passes 'true' if the result was a yes or OK (or user chose 'Try Again').
        /// </summary>
        /// <param name="result">if set to <c>true</c> [result].</param>
        public void CloseView(bool result)
        {
            // SelectResult is set before the view closes, so it already holds the answer when
            // View.CloseView runs.
            SelectResult = result;
            View.CloseView();

            // The link opens only on a positive answer, only after the upload-complete case set
            // _openLinkOnClose, and only when the link is non-empty. For example, Yes on a YesNo
            // upload alert carrying a web URL closes the dialog and then starts that URL through
            // Process.Start.
            if (result && _openLinkOnClose && _link.Length>0)
            {
                Process.Start(new ProcessStartInfo(_link));
            }
        }

        /// <summary>
        /// Called when the open close command is raised via the UI.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void OnCloseCommand(object arg)
        {
            // Closing the window counts as a negative answer, the same as Cancel.
            CloseView(false);
        }

        /// <summary>
        /// Called when the OK command is raised via the UI.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void OnOKCommand(object arg)
        {
            // A positive answer. With the upload-complete link set up, this also opens the link
            // after the view closes.
            CloseView(true);
        }

        /// <summary>
        /// Called when the Cancel command is raised via the UI.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void OnCancelCommand(object arg)
        {
            CloseView(false);
        }


        /// <summary>
        /// Publishes the configured event with ActionArgs, then closes with a positive result
        /// whether or not anything was published.
        /// </summary>
        private void OnActionCommand(object arg)
        {
            // Use reflection to invoke the publish methhod
            CompositePresentationEvent<AlsarelUIEventArgs> ev = ActionToPublish as CompositePresentationEvent<AlsarelUIEventArgs>;
            if (null != ev && null != ActionArgs)
            {
                // Publish is looked up by name on the closed generic type, and Invoke passes
                // ActionArgs as its single argument. An exception thrown during Publish comes back
                // wrapped in TargetInvocationException, propagates, and CloseView is then never
                // reached.
                MethodInfo info = typeof(CompositePresentationEvent<AlsarelUIEventArgs>).GetMethod("Publish");
                if (info != null)
                {
                    info.Invoke(ev, new object[] { ActionArgs });
                }
            }
            CloseView(true);
        }

        /// <summary>
        /// Mirrors OnActionCommand but uses the alternate event and args. It also closes with a
        /// positive result.
        /// </summary>
        private void OnAlternateActionCommand(object arg)
        {
            // Use reflection to invoke the publish methhod
            CompositePresentationEvent<AlsarelUIEventArgs> ev = AlternateActionToPublish as CompositePresentationEvent<AlsarelUIEventArgs>;
            if (null != ev && null != AlternateActionArgs)
            {
                // Same reflective lookup as in OnActionCommand; exceptions from Publish escape
                // here in the same wrapped form.
                MethodInfo info = typeof(CompositePresentationEvent<AlsarelUIEventArgs>).GetMethod("Publish");
                if (info != null)
                {
                    info.Invoke(ev, new object[] { AlternateActionArgs });
                }
            }
            CloseView(true);
        }

        /// <summary>
        /// Maps a notification type to the alert's content. Each case sets AlertButtons first,
        /// which also recomputes the default-button flags, and then sets caption and message from
        /// the resources.
        /// </summary>
        private void GetAlertFromNotification()
        {
            switch (_notification.TypeId)
            {
                case NGNotificationTypeId.CameraConnectionFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.CameraConnectionFailureCaption;
                    Message = Resources.CameraConnectionFailureMessage;
                    break;
                case NGNotificationTypeId.FirmwareUpdateFailureLowBattery:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.LowBatteryCaption;
                    Message = Resources.FirmwareUpdateFailureLowBatteryMessage;
                    break;
                case NGNotificationTypeId.FirmwareUpdateFailureNoInternet:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.NoInternetCaption;
                    Message = Resources.FirmwareUpdateFailureNoInternetMessage;
                    break;
                case NGNotificationTypeId.ImportFailedInsufficientDiskSpace:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.InsufficientDiskSpaceCaption;
                    Message = Resources.InsufficientDiskSpaceForImportMessage;
                    break;
                case NGNotificationTypeId.AlsarelDesktopInitInsufficientDiskSpace:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.InsufficientDiskSpaceCaption;
                    Message = Resources.InsufficientDiskSpaceForProcessingMessage;
                    break;
                case NGNotificationTypeId.LibraryCorruption:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.LibraryCorruptionCaption;
                    Message = Resources.LibraryCorruptionMessage;
                    break;
                case NGNotificationTypeId.LibraryWriteFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.LibraryWriteFailureCaption;
                    Message = Resources.LibraryWriteFailureMessage;
                    break;
                case NGNotificationTypeId.PictureImportFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.PictureImportFailureCaption;
                    Message = Resources.PictureImportFailure;
                    break;
                case NGNotificationTypeId.ProcessingFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.ProcessingFailureCaption;
                    Message = Resources.ProcessingFailureMessage;
                    break;
                case NGNotificationTypeId.SoftwareUpdateFailureNoInternet:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.NoInternetCaption;
                    Message = Resources.SoftwareUpdateFailureNoInternetMessage;
                    break;
                case NGNotificationTypeId.SoftwareUpdateRequiredGeneral:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.SoftwareUpdateRequiredGeneralCaption;
                    Message = Resources.SoftwareUpdateRequiredGeneralMessage;
                    break;
                case NGNotificationTypeId.SoftwareUpdateRequiredNewerLibrary:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.SoftwareUpdateRequiredNewerLibraryCaption;
                    Message = Resources.SoftwareUpdateRequiredNewerLibraryMessage;
                    break;
                case NGNotificationTypeId.ExportRawLfpFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.ExportFailureCaption;
                    Message = Resources.ExportRawLfpFailureMessage;
                    break;
                case NGNotificationTypeId.ExportStackLfpFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.ExportFailureCaption;
                    Message = Resources.ExportStackLfpFailureMessage;
                    break;
                case NGNotificationTypeId.ExportRefocusSliceToJpegFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.ExportFailureCaption;
                    Message = Resources.ExportRefocusSliceToJpegFailureMessage;
                    break;
                case NGNotificationTypeId.FirmwareUpdateGeneralFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.FirmwareUpdateGeneralFailureCaption;
                    Message = Resources.FirmwareUpdateGeneralFailureMessage;
                    break;
                case NGNotificationTypeId.FirmwareUpdateDownloadFailed:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.FirmwareUpdateDownloadFailureCaption;
                    Message = Resources.FirmwareUpdateDownloadFailureMessage;
                    break;
                case NGNotificationTypeId.Upload4kProxyContentCompleted:
                        // YesNo, so Yes gives result true, and with _openLinkOnClose that opens
                        // the web URL from the notification.
                        AlertButtons = AlertButton.YesNo;
                        Caption = Resources.PictureUploadCompleteCaption;
                        // itemCount is declared here, but its scope is the whole switch block, so
                        // the third-party case below reuses this variable. Moving or removing this
                        // declaration breaks that case.
                        string itemCount = _notification.GetData(NGNotificationDataKey.ItemCount);
                        Message = Resources.PictureUploadCompleteMessage;
                        // Writes the backing field directly, so CloseView opens exactly the URL
                        // the notification carried.
                        _link = _notification.GetData(NGNotificationDataKey.WebUrl);
                        _openLinkOnClose = true;
                        CloseOnLink = true;
                 break;


                case NGNotificationTypeId.Upload4kProxyContentCompleted3rdParty:
                    {
                        AlertButtons = AlertButton.OK;
                        Caption = Resources.UploadTo3rdPartyCompleteCaption;
                        string uploadTo3rdPartyInfo = _notification.GetData(NGNotificationDataKey.ItemCount);
                        // ItemCount carries "kind,provider"; for example, "video,Provider" gives
                        // isVideo true and provider "Provider". Without a comma, uploadData[1]
                        // throws IndexOutOfRangeException. The comparison is case-sensitive, so
                        // "Video" counts as pictures.
                        var uploadData = uploadTo3rdPartyInfo.Split(',');
                        var isVideo = (uploadData[0] == "video");
                        var provider = uploadData[1];
                        // int.Parse throws FormatException on non-numeric text and
                        // ArgumentNullException on null. Only exactly 1 picks the singular text;
                        // 0, 3 or a negative count all pick the plural.
                        int quantity = int.Parse(_notification.GetData(NGNotificationDataKey.Count));
                        if (quantity == 1)
                        {
                            itemCount = isVideo ? Resources.SingleVideo : Resources.SinglePicture;
                        }
                        else
                        {
                            itemCount = isVideo ? Resources.MultipleVideos : Resources.MultiplePictures;
                        }
                        // The template receives the item text as {0} and the provider as {1}. For
                        // example, count "3" with "video,Provider" formats MultipleVideos and
                        // "Provider" into it.
                        Message = string.Format(Resources.UploadTo3rdPartyCompleteMessage, itemCount, provider);
                    }
                        break;
                case NGNotificationTypeId.GeneralError:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.GeneralErrorCaption;
                    Message = Resources.GeneralErrorMessage;
                    break;

                case NGNotificationTypeId.ExportStillImageFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.ExportFailureCaption;
                    Message = Resources.ExportStillImageFailureMessage;
                    break;

                case NGNotificationTypeId.ExportDepthMapFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.ExportFailureCaption;
                    Message = Resources.ExportDepthMapFailureMessage;
                    break;

                case NGNotificationTypeId.ImportPerspectiveMapFailure:
                    AlertButtons = AlertButton.OK;
                    // This case and ImportFailedStackNotDecodable draw their caption from the same
                    // resource entry.
                    Caption = Resources.PictureImportFailure;
                    Message = Resources.ImportDepthMapFailureMessage;
                    break;
                case NGNotificationTypeId.ExportAnimationMovieFailure:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.ExportFailureCaption;
                    Message = Resources.ExportAnimationMovieFailureMessage;
                    break;

                case NGNotificationTypeId.ImportFailedStackNotDecodable:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.PictureImportFailure;
                    Message = Resources.ImportStackLfpFailureMessage;
                    break;

                case NGNotificationTypeId.UnsupportedFirmware:
                    AlertButtons = AlertButton.OK;
                    Caption = Resources.UnsupportedCameraCaption;
                    Message = Resources.UnsupportedCameraMessage;
                    break;
                // Unrecognised types change nothing, so the alert shows whatever caption, message
                // and buttons it already holds.
                default:
                    break;
            }
        }
    }
}
