using System.Windows;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// Interaction logic for SelectPresetView.xaml
    /// </summary>
    public partial class SelectPresetView : Window, ISelectPresetView
    {
        public SelectPresetView()
        {
            InitializeComponent();
        }

        public ISelectPresetViewModel ViewModel
        {
            get { return DataContext as ISelectPresetViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the caller reads SelectResult and SelectedPreset as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
