/*
 * A filters view whose ViewModel property simply wraps DataContext: setting it replaces the
 * binding context, and reading it gives null whenever the context is not an IFiltersViewModel.
 */
#region

using System.Windows.Controls;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

#endregion

namespace Alsarel.UI.ModePanel.Module
{
    public partial class FiltersView : UserControl, IFiltersView
    {
        public FiltersView()
        {
            this.InitializeComponent();
        }

        #region IFiltersView Members
        public IFiltersViewModel ViewModel
        {
            get { return DataContext as IFiltersViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
