/*
 * Backs a preset picker: it loads the shared preset list, pairs itself with the injected view, and
 * exposes Select and Cancel commands. A caller sets the context and calls SelectPreset, which
 * shows the view with that context and returns whatever ShowView returns. Picking a preset enables
 * Select; either command records SelectResult and then asks the view to close, after which
 * SelectedPreset holds the choice.
 */
using System.Collections.ObjectModel;
using Alsarel.UI.Common;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Alsarel.UI.ModePanel.Module.Common.Presets;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
   public class SelectPresetViewModel : ViewModelBase, ISelectPresetViewModel
   {
      #region Variables

      private AdjustmentPreset _selectedPreset;
      private ObservableCollection<AdjustmentPreset> _presets;

      #endregion

      #region Constructor

      public SelectPresetViewModel(IEventAggregator eventAggr, IRegionManager regMgr, ISelectPresetView view)
         : base(eventAggr, regMgr)
      {
         InitPresets();
         View = view;
         // Links the view back to this instance, completing the two-way pairing that the View and
         // ViewModel properties describe.
         View.ViewModel = this;
         CancelCommand = new AppCommand<object>(OnCancelCommand);
         // Select can only execute while a preset is selected (see CanSelectCommand); Cancel is
         // always available.
         SelectCommand = new AppCommand<object>(OnSelectCommand, CanSelectCommand);
      }

      #endregion
      
      #region ISelectPresetViewModel implementation

      public ISelectPresetView View { get; set; }

      /// <summary>
      /// Explicit implementation that forwards to the inherited MyContext, so the interface
      /// property and the base member share one value.
      /// </summary>
      object ISelectPresetViewModel.MyContext
      {
         get
         {
            return MyContext;
         }
         set
         {
            MyContext = value;
         }
      }

      public AppCommand<object> CancelCommand { get; set; }
      public AppCommand<object> SelectCommand { get; set; }

      /// <summary>
      /// True when Select closed the view and false when Cancel did; the value is not reset when
      /// SelectPreset is called again.
      /// </summary>
      public bool SelectResult { get; set; }

      #endregion

      #region Public routines

      /// <summary>
      /// SelectResult and SelectedPreset are set by the commands while the view is open, not by
      /// this call.
      /// </summary>
      public bool SelectPreset()
      {
         return View.ShowView(MyContext);
      }

      #endregion

      #region Properties

      public AdjustmentPreset SelectedPreset
      {
         get
         {
            return _selectedPreset;
         }
         set
         {
            // Assigning an equal value does nothing, so it raises no change notification and no
            // command re-query.
            if (_selectedPreset != value)
            {
               _selectedPreset = value;
               OnPropertyChanged("SelectedPreset");
               // Re-evaluates CanSelectCommand, so Select becomes enabled when a preset is picked
               // and disabled when the selection is cleared to null.
               SelectCommand.RaiseCanExecuteChanged();
            }
         }
      }

      public ObservableCollection<AdjustmentPreset> Presets
      {
         get
         {
            return _presets;
         }
         set
         {
            if (_presets != value)
            {
               _presets = value;
               OnPropertyChanged("Presets");
            }
         }
      }

      #endregion

      #region Private routines

      private void OnCancelCommand(object arg)
      {
         CloseView(false);
      }

      private void OnSelectCommand(object arg)
      {
         CloseView(true);
      }

      private bool CanSelectCommand(object arg)
      {
         // A null SelectedPreset keeps Select disabled.
         return SelectedPreset != null;
      }

      /// <summary>
      /// Lists the presets saved from the adjustments panel.
      /// </summary>
      private void InitPresets()
      {
         // Assigns the field rather than the property, so no Presets change notification fires
         // during construction.
         _presets = AdjustmentPresets.Presets;
      }

      /// <summary>
      /// Stores the result before closing, so anything that reacts to the close already sees the
      /// outcome.
      /// </summary>
      private void CloseView(bool result)
      {
         SelectResult = result;
         View.CloseView();
      }
      #endregion
   }
}
