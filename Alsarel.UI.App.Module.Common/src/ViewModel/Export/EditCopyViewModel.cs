/*
 * Backs a dialog offering choices for copying edits. The constructor builds the OK and Cancel
 * commands and links the view to this model. ShowEditChoices opens the view with the current
 * context, and either command closes it again. OK leaves SelectedOption as it stands, while Cancel
 * overwrites it first.
 */
namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    using Alsarel.UI.App.Module.Common.View.Export;
    using Alsarel.UI.Common;
    using Alsarel.UI.Models;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;

    /// <summary>
    /// View model for the copy-edits dialog; after the view closes, SelectedOption holds the
    /// caller's choice.
    /// </summary>
    public class EditCopyViewModel : ViewModelBase, IEditCopyViewModel
    {
        #region Constructors
        public EditCopyViewModel(IEventAggregator eventAggr,
                             IRegionManager regMgr,
                             IEditCopyView view)
            : base(eventAggr, regMgr)
        {
            // OkCommand
            this.OkCommand = new AppCommand<object>(this.OnOkCommand, this.CanOkCommand);

            // CancelCommand
            this.CancelCommand = new AppCommand<object>(this.OnCancelCommand);

            this.View = view;

            // Links the view back to this model so it can reach the commands and SelectedOption.
            this.View.ViewModel = this;
        }

        #endregion Constructors

        #region Properties

        public IEditCopyView View { get; set; }

        /// <summary>
        /// Defaults to copying with edits, so pressing OK without touching the options keeps that
        /// choice.
        /// </summary>
        private EditCopyOption _SelectedOption = EditCopyOption.CopyWithEdit;
        public EditCopyOption SelectedOption
        {
            get
            {
                return _SelectedOption;
            }

            set
            {
                // The equality check raises PropertyChanged only on a real change, so setting the
                // same option twice notifies once.
                if (_SelectedOption != value)
                {
                    _SelectedOption = value;
                    OnPropertyChanged("SelectedOption");
                }
            }
        }

        public AppCommand<object> OkCommand { get; set; }   // OkCommand

        public AppCommand<object> CancelCommand { get; set; } // CancelCommand

        #endregion Properties

        #region Public Interface

        /// <summary>
        /// Passes whatever MyContext holds at this call to the view.
        /// </summary>
        public void ShowEditChoices()
        {
            View.ShowView(MyContext);
        }
        #endregion Public Interface

        #region Event Handlers

        #region Commands
        /// <summary>
        /// SelectedOption is not touched, so the value picked in the dialog, or the CopyWithEdit
        /// default, is what remains after close.
        /// </summary>
        private void OnOkCommand(object param)
        {
            CloseView();
        }

        /// <summary>
        /// Always true, so OK is enabled whichever option is selected.
        /// </summary>
        private bool CanOkCommand(object param)
        {
            return true;
        }


        private void OnCancelCommand(object param)
        {
            // A caller reading SelectedOption after close sees Cancel and drops the edit.
            SelectedOption = EditCopyOption.Cancel;
            CloseView();
        }

        private void CloseView()
        {
            View.CloseView();
        }
        #endregion Commands

        #endregion Event Handlers

        /// <summary>
        /// Maps the interface's MyContext onto the base class value, the same value ShowEditChoices
        /// hands to the view.
        /// </summary>
        object IEditCopyViewModel.MyContext
        {
            get
            {
                return base.MyContext;
            }
            set
            {
                base.MyContext = value;
            }
        }
    }
}
