using System.ComponentModel;

namespace Alsarel.UI.Common
{
    /// <summary>
    /// Base of the bindable models. It declares no public property of its own, because
    /// AdjustmentsSaved counts every public bool property by reflection and is saved as XML in the
    /// user settings.
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
