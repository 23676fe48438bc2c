/*
 * Code-behind for the first-time-use window, bound to its IFTUViewModel through DataContext.
 * ShowView opens it modally and returns true once it closes, and Navigate points its browser at a
 * page.
 */
using System;
using System.Windows;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for FTUView.xaml
    /// </summary>
    public partial class FTUView : Window, IFTUView
    {
        public FTUView()
        {
            InitializeComponent();
        }

        public IFTUViewModel ViewModel
        {
            get { return DataContext as IFTUViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }

        public void Navigate(string navPath)
        {
            // new Uri throws on a relative or malformed string, so navPath must be an absolute
            // address.
            ftuBrowser.Navigate(new Uri(navPath));
        }
    }
}
