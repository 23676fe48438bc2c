/*
 * Drives a post dialog. On PostToFacebookEvent, delivered on the UI thread, an event with a valid
 * context and an IPicture payload sets the picture, clears the description and shows the view. The
 * cancel and commit commands both only set ShowView back to false. The constructor links the view
 * and view model to each other, so the injected view must not be null. Each setter raises change
 * notification only when the new value differs.
 */
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
    public class PostViewModel : ViewModelBase, IPostViewModel
    {
        private IPicture _picToPost;
        private bool _isFacebookPost;
        private string _postDescription;
        private bool _showPostView;

        #region Properties
        public AppCommand<object> CancelPostCommand { get; set; }
        public AppCommand<object> CommitPostCommand { get; set; }
        public IPostView View { get; set; }

        public bool ShowView
        {
            get { return _showPostView; }
            set
            {
                if (_showPostView != value)
                {
                    _showPostView = value;
                    OnPropertyChanged("ShowView");
                }
            }
        }

        public string PostDescription
        {
            get { return _postDescription; }
            set
            {
                // String != compares contents, so assigning equal text raises no notification.
                if (_postDescription != value)
                {
                    _postDescription = value;
                    OnPropertyChanged("PostDescription");
                }
            }
        }
        public bool IsFacebookPost
        {
            get { return _isFacebookPost; }
            set
            {
                if (_isFacebookPost !=value)
                {
                    _isFacebookPost = value;
                    OnPropertyChanged("IsFacebookPost");
                }
            }
        }

        public IPicture PicToPost
        {
            get { return _picToPost; }
            set
            {
                // Interface-typed != compares references, so a different picture object with equal
                // data still notifies.
                if (_picToPost != value)
                {
                    _picToPost = value;
                    OnPropertyChanged("PicToPost");
                }
            }
        }

        #endregion

        #region Constructor
        public PostViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IPostView view)
            : base(eventAggr, regMgr)
        {
            View = view;
            // Back-reference so the view can bind to this instance; View is assigned first, so
            // this goes through the injected view.
            View.ViewModel = this;
            CancelPostCommand = new AppCommand<object>(OnCancelCommand);
            CommitPostCommand = new AppCommand<object>(OnCommitPostCommand);

            //register to get the post to facebook command
            EventAggregator.GetEvent<PostToFacebookEvent>().Subscribe(PostToFacebook, ThreadOption.UIThread);
        }
        #endregion


        #region Command

        void OnCancelCommand(object arg)
        {
            ShowView = false;
        }

        void OnCommitPostCommand(object arg)
        {
            ShowView = false;
        }

        void PostToFacebook(AlsarelUIEventArgs eventArgs)
        {
            // Events that fail IsValidContext, or carry a non-picture payload, are ignored and
            // leave the current dialog state unchanged.
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload is IPicture)
            {
                PicToPost = eventArgs.Payload as IPicture;
                // The description is cleared so text from an earlier post does not carry over.
                // ShowView is set last, so the view opens with the new picture already in place.
                PostDescription = string.Empty;
                ShowView = true;
            }
        }
        #endregion
    }
}
