using System.Windows;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// Interaction logic for SavePresetView.xaml
    /// </summary>
    public partial class SavePresetView : Window, ISavePresetView
    {
        public SavePresetView()
        {
            InitializeComponent();
        }

        public ISavePresetViewModel ViewModel
        {
            get { return DataContext as ISavePresetViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the caller reads SaveResult as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
