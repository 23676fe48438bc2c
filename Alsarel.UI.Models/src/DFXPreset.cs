using Alsarel.UI.Common;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// A depth-effect preset as the preset list shows it. PresetName starts as the preset's own
    /// name and is edited in the list before the preset is renamed.
    /// </summary>
    public class DFXPreset : ModelBase
    {
        private IDepthFxPreset _depthFxPreset;
        private string _presetName;

        public IDepthFxPreset DepthFxPreset
        {
            get { return _depthFxPreset; }
            set
            {
                if (!ReferenceEquals(_depthFxPreset, value))
                {
                    _depthFxPreset = value;
                    OnPropertyChanged("DepthFxPreset");
                    PresetName = _depthFxPreset != null ? _depthFxPreset.Name : null;
                }
            }
        }

        public string PresetName
        {
            get { return _presetName; }
            set
            {
                if (_presetName != value)
                {
                    _presetName = value;
                    OnPropertyChanged("PresetName");
                }
            }
        }
    }
}
