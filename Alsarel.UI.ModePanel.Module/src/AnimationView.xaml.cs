/*
 * Code-behind for the animation panel. It only loads its XAML and exposes the DataContext as a
 * typed view model, which is null when the context holds another type.
 */
using System.Windows.Controls;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// Interaction logic for AnimationView.xaml
    /// </summary>
    public partial class AnimationView : UserControl, IAnimationView
    {
        public AnimationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets/sets the view model.
        /// </summary>
        public IAnimationViewModel ViewModel
        {
            get { return DataContext as IAnimationViewModel; }
            set { DataContext = value; }
        }
    }
}
