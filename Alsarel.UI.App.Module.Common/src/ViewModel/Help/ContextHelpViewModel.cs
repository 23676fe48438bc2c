using System;
using Alsarel.UI.Models;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.App.Module.Common.View.Help;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Alsarel.UI.App.Module.Common.ViewModel.Help
{
    /// <summary>
    /// View model for context-sensitive help. View holds the current help panel, and setting it to
    /// null closes the panel.
    /// </summary>
    public class ContextHelpViewModel : ViewModelBase, IContextHelpViewModel
    {
        IUnityContainer _container;
        IContextHelpView _CurrentHelpPanel;

        #region Comments
        /// This is the fabric of context sensitive help.
        /// When something in the view is broken out as a region with context
        /// it may provide context sensitive help.
        /// In the view something wires the button to request help (this is
        /// done within the region context, not here.).
        /// It should pass that to a command registered on the view model that
        /// this context help view is bound to.
        /// That command should specify a parameter of an enum indicating what
        /// being requested.  The command handler should formulate the appropriate
        /// HelpPanel and set CurrentHelpPanel with it, which in turn will show
        /// the DataTemplate for the HelpPanel type in this view.
        /// The DataTemplateSelector should know to look in this project for
        /// any HelpPanel type.
        #endregion

        #region properties
        public AppCommand<object> CloseCommand { get; set; }

        public IContextHelpView View
        {
            get
            {
                return _CurrentHelpPanel;
            }

            set
            {
                if (_CurrentHelpPanel != value)
                {
                    _CurrentHelpPanel = value;
                    OnPropertyChanged("View");
                }
            }
        }
        #endregion

        public ContextHelpViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container)
            : base(eventAggr, regMgr)
        {
            _container = container;
            CloseCommand = new AppCommand<object>(OnCloseCommand);
            // Handlers run on the UI thread. The last argument asks for a strong reference, so
            // this instance stays subscribed for as long as the aggregator lives.
            EventAggregator.GetEvent<AppShowContextHelpEvent>().Subscribe(OnAppShowContextHelpEvent, ThreadOption.UIThread, false);
        }

        void OnAppShowContextHelpEvent(AlsarelUIEventArgs eventArgs)
        {
            // Only events raised for this instance's context are handled.
            if (IsValidContext(eventArgs.Context))
            {
                if (eventArgs.Payload is ContextHelpPage)
                {
                    ContextHelpPage page = (ContextHelpPage)eventArgs.Payload;
                    // Resolve the view based on the payload and assign it to View.
                    // That will cause the HelpView's Content TemplateSelector to
                    // pick up the proper DataTemplate to display the IHelpPanel

                    switch (page)
                    {
                        case ContextHelpPage.PicturePage:
                            IPicturePageContextHelp pageHelp = _container.Resolve<IPicturePageContextHelp>();
                            if (pageHelp != null)
                            {
                                View = pageHelp;
                                View.ViewModel = this;
                            }
                            break;
                        // LibraryPage requests leave the current panel unchanged.
                        case ContextHelpPage.LibraryPage:
                            break;
                    }
                }
            }
        }

        private void OnCloseCommand(object arg)
        {
            CloseView();
        }

        private void CloseView()
        {
            View = null;
        }

        object IContextHelpViewModel.MyContext
        {
            get { return base.MyContext; }
            set { base.MyContext = value; }
        }
    }
}
