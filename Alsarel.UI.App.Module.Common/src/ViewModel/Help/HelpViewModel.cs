/*
 * Presents a help view that shows one help panel at a time. ShowHelp stores the panel in
 * CurrentHelpPanel, which raises a change notification for the bound view, and then opens the view
 * in this model's context. CloseCommand closes the view and leaves the last panel set.
 */
using System.Windows.Controls;

using Alsarel.UI.Models;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.App.Module.Common.View.Help;

using Header = Alsarel.Resources.Common.Properties.Resources;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Alsarel.UI.App.Module.Common.ViewModel.Help
{
    public class HelpViewModel : ViewModelBase, IHelpViewModel
    {
        #region properties
        public AppCommand<object> CloseCommand { get; set; }

        public IHelpView View { get; set; }

        private IHelpPanel _CurrentHelpPanel;
        public IHelpPanel CurrentHelpPanel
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
                    OnPropertyChanged("CurrentHelpPanel");
                }
            }
        }
        #endregion

        #region constructors
        public HelpViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IHelpView view)
            : base(eventAggr, regMgr)
        {
            View = view;
            View.ViewModel = this;
            CloseCommand = new AppCommand<object>(OnCloseCommand);
        }
        #endregion

        #region methods
        public void ShowHelp(IHelpPanel panel)
        {
            // The panel is assigned before ShowView, so the view already has its content when it
            // opens.
            CurrentHelpPanel = panel;
            View.ShowView(MyContext);
        }
        #endregion

        #region command handlers
        private void OnCloseCommand(object arg)
        {
            CloseView(false);
        }
        #endregion

        /// <summary>
        /// Closes the view regardless of the result argument.
        /// </summary>
        private void CloseView(bool result)
        {
            View.CloseView();
        }

        object IHelpViewModel.MyContext
        {
            get { return base.MyContext; }
            set { base.MyContext = value; }
        }
    }
}
