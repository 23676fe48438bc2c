using System;
using System.Collections.ObjectModel;
using System.Linq;
using Alsarel.UI.Models;

namespace Alsarel.UI.ModePanel.Module.Common.Presets
{
   /// <summary>
   /// The adjustment presets saved from the adjustments panel. The select preset dialog lists this
   /// collection. A preset saved under a name that is taken, ignoring case, replaces the earlier one.
   /// </summary>
   public static class AdjustmentPresets
   {
      private static ObservableCollection<AdjustmentPreset> _presets = new ObservableCollection<AdjustmentPreset>();

      public static ObservableCollection<AdjustmentPreset> Presets
      {
         get
         {
            return _presets;
         }
      }

      public static void Add(AdjustmentPreset preset)
      {
         AdjustmentPreset taken = _presets.FirstOrDefault(p => string.Equals(p.Name, preset.Name, StringComparison.InvariantCultureIgnoreCase));
         if (taken != null)
         {
            _presets.Remove(taken);
         }
         _presets.Add(preset);
      }
   }
}
