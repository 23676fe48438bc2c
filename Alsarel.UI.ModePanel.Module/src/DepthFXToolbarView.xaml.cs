/*
 * Code-behind for a toolbar control that lists filter containers, each holding its own masks and
 * effects lists, beside a resizable presets panel. The view model lives in the DataContext, and
 * the shared selection handler passes whatever item is selected in a list to it through
 * UpdateSelection. The view model can also ask the view to rename, select or clear items. Those
 * methods find the generated ListBoxItem for a container and search its visual tree for the nested
 * list or editable text block. When that container has not been generated, they do nothing.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation;
using System.Windows.Controls;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;
using System.Collections.ObjectModel;


namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// Interaction logic for DepthFXToolbarView.xaml
    /// </summary>
	public partial class DepthFXToolbarView : UserControl, IDepthFXToolbarView
	{
        private ObservableCollection<FilterContainer> _fcList = new ObservableCollection<FilterContainer>();

        #region  Constructors ********************************************************************

		public DepthFXToolbarView()
		{            
			InitializeComponent();
		}

		#endregion

		#region IDepthFXToolbarView    ************************************************************

		/// <summary>
		/// Stored in DataContext so that XAML bindings and this property share one object. The
		/// getter yields null when DataContext holds some other type.
		/// </summary>
		public IDepthFXToolbarViewModel ViewModel
		{
            get { return this.DataContext as IDepthFXToolbarViewModel;  }
			set { DataContext = value; }
		}

		public void InitiateRename(FilterContainer fc)
		{
            // ContainerFromItem returns null until the item's container has been generated, and
            // the rename is then skipped.
            var lbi = (ListBoxItem)filterContainerList.ItemContainerGenerator.ContainerFromItem(fc);
            if (lbi != null)
            {
                var etb = Utilities.FindVisualChild<EditableTextBlock>(lbi);
                if (etb != null)
                {
                    // Starts in-place editing of the container's name, the same way a preset's
                    // name is edited on double-click.
                    etb.OnEditNameCommand(null);
                }
            }
		}

        public void ClearSelection(FilterContainer parentFC, ModelBase fxItem)
		{
            // A little extra code as FC is not a mask or an effect.
            if (fxItem is FilterContainer)
            {
                filterContainerList.UnselectAll();
                return;
            }

            // Clear the selection in other list
            if (parentFC != null)
            {
                var lbi = (ListBoxItem)filterContainerList.ItemContainerGenerator.ContainerFromItem(parentFC);
                if (lbi == null)
                {
                    return;
                }
                // The first UserControl inside the container item hosts the lists named masksList
                // and effectsList. Any item that is not a FilterMask is looked up in effectsList.
                var uc = Utilities.FindVisualChild<UserControl>(lbi);
                ListBox lb = null;
                if (fxItem is FilterMask)
                {
                    lb = uc.FindName("masksList") as ListBox;
                }
                else
                {
                    lb = uc.FindName("effectsList") as ListBox;
                }

                if (lb != null)
                {
                    lb.UnselectAll();
                }
            }
		}

        public void MakeSelection(FilterContainer parentFC, ModelBase fxItem)
        {
            if (parentFC != null)
            {
                var lbi = (ListBoxItem)filterContainerList.ItemContainerGenerator.ContainerFromItem(parentFC);
                if (lbi == null)
                {
                    return;
                }
                var uc = Utilities.FindVisualChild<UserControl>(lbi);
                ListBox lb = null;
                if (fxItem is FilterMask)
                {
                    lb = uc.FindName("masksList") as ListBox;
                }
                else
                {
                    lb = uc.FindName("effectsList") as ListBox;
                }

                if (lb != null)
                {
                    // Setting SelectedItem raises SelectionChanged on the nested list, so if that
                    // list is wired to list_SelectionChanged, the view model also receives the
                    // item.
                    lb.SelectedItem = fxItem;
                }
            }
        }

        public void MakeSelection(FilterContainer filtercontainer)
        {
            filterContainerList.SelectedItem = filtercontainer;
        }

		#endregion

		#region GUI Event Handlers    ************************************************************

        private void Thumb_DragDelta_1(object sender, DragDeltaEventArgs e)
        {
            // Subtracting VerticalChange grows the panel as the thumb moves up. For example, an
            // ActualHeight of 200 and a change of -30 gives 230. A height outside
            // MinHeight..MaxHeight is ignored rather than clamped, so an overshooting drag leaves
            // the height unchanged.
            double yadjust = presetContainer.ActualHeight - e.VerticalChange;

            if (yadjust >= presetContainer.MinHeight &&
                yadjust <= presetContainer.MaxHeight)
            {
                presetContainer.Height = yadjust;
            }
        }

        private void Thumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Any height above the minimum collapses the panel, and a fully collapsed panel
            // expands to MaxHeight.
            if (presetContainer.ActualHeight > presetContainer.MinHeight)
            {
                // Collapse it all the way
                presetContainer.Height = presetContainer.MinHeight;
            }
            else
            {
                presetContainer.Height = presetContainer.MaxHeight;
            }
        }

        private void presetOpsBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            presetOpsMenu.PlacementTarget = presetOpsBtn;
            presetOpsMenu.IsOpen = true;
        }

        private void list_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // This event handler servers both the FC that contains masks & effects and the
            // lists within each container.
            // The selected item can be a FC, mask, or effect
            var lb = sender as ListBox;
            if (lb != null)
            {
                // SelectionChanged bubbles, so marking it handled keeps a nested masks or effects
                // list from also triggering the outer container list's handler.
                e.Handled = true;

                ModelBase m;
                // An empty selection, or an item that is not a ModelBase, sends null to the view
                // model.
                if (lb.SelectedItem != null)
                {
                    m = lb.SelectedItem as ModelBase;
                }
                else
                {
                    m = null;
                }

                ViewModel.UpdateSelection(m);
            }
        }

        private void filterContainerList_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // Swallowing the request stops the container list from scrolling on its own when a
            // child asks to be brought into view.
            e.Handled = true;
        }

        private void presetsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click edits the selected preset's name; ending the edit renames the preset
            // through the view model's PresetNameChanging.
            var lbi = presetsList.ItemContainerGenerator.ContainerFromItem(presetsList.SelectedItem) as ListBoxItem;
            var etb = Utilities.FindVisualChild<EditableTextBlock>(lbi);
            if (etb != null)
            {
                etb.OnEditNameCommand(null);
            }
        }

        private void presetsList_MouseMove(object sender, MouseEventArgs e)
        {
            if (presetsList.IsMouseCaptured)
            {
                presetsList.ReleaseMouseCapture();
                e.Handled = true;
            }
        }

		#endregion
	}
}
