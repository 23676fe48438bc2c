/*
 * Shows a warning about export file conflicts and records which option the user chose. ShowWarning
 * formats a message from the conflicting names and opens the view. OptionSelectedCommand parses
 * its string parameter into an ExportWarningOption and closes the view. Cancel resets the choice
 * to NoSelection and closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using Alsarel.UI.Models;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.App.Module.Common.View.Export;

using Header = Alsarel.Resources.Common.Properties.Resources;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public class ExportWarningViewModel : ViewModelBase, IExportWarningViewModel
    {
        #region properties
        public IExportWarningView View { get; set; }

        private string _WarningMessage = string.Empty;
        public string WarningMessage
        {
            get
            {
                return _WarningMessage;
            }

            set
            {
                if (_WarningMessage != value)
                {
                    _WarningMessage = value;
                    OnPropertyChanged("WarningMessage");
                }
            }
        }

        /// <summary>
        /// Readable after the view closes; it is NoSelection unless an option was parsed
        /// successfully.
        /// </summary>
        public ExportWarningOption SelectedOption { get; private set; }

        public AppCommand<object> OptionSelectedCommand { get; set; }
        public AppCommand<object> CancelCommand { get; set; }

        #endregion

        #region constructors
        public ExportWarningViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IExportWarningView view)
            : base(eventAggr, regMgr)
        {
            CancelCommand = new AppCommand<object>(OnCancelCommand);
            OptionSelectedCommand = new AppCommand<object>(OnOptionSelectedCommand, CanOptionSelectedCommand);

            SelectedOption = ExportWarningOption.NoSelection;

            View = view;
            View.ViewModel = this;
        }
        #endregion

        #region methods
        /// <summary>
        /// With one conflict the message names that file. With more, it names the first plus the
        /// count of the rest; for example, three conflicts pass conflicts[0] and 2. An empty list
        /// keeps the previous message.
        /// </summary>
        public void ShowWarning(IList<string> conflicts)
        {
            if (conflicts.Count == 1)
            {
                WarningMessage = System.String.Format(Header.WarningExportSingleFile, conflicts[0]);
            }
            else if (conflicts.Count > 1)
            {
                WarningMessage = System.String.Format(Header.WarningExportMultiFile, conflicts[0], conflicts.Count - 1);
            }

            View.ShowView(MyContext);
        }
        #endregion

        #region command handlers
        /// <summary>
        /// A string that is not an option name leaves the view open and the choice unchanged. A
        /// parameter that is not a string makes the cast throw.
        /// </summary>
        private void OnOptionSelectedCommand(object param)
        {
            ExportWarningOption newOption = ExportWarningOption.NoSelection;
            if (Enum.TryParse((string)param, out newOption))
            {
                SelectedOption = newOption;
                CloseView();
            }
        }

        private bool CanOptionSelectedCommand(object param)
        {
            return true;
        }

        private void OnCancelCommand(object param)
        {
            SelectedOption = ExportWarningOption.NoSelection;
            CloseView();
        }
        #endregion

        private void CloseView()
        {
            View.CloseView();
        }

        object IExportWarningViewModel.MyContext
        {
            get { return base.MyContext; }
            set { base.MyContext = value; }
        }
    }
}
