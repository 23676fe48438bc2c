using System;
using System.ComponentModel;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Alsarel.UI.Common
{
    /// <summary>
    /// Base of the view models: the event aggregator, the context the view model belongs to and
    /// change notification. It declares no View or Resources member, because derived classes
    /// declare their own View (read by reflection) and use Resources as an alias.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public ViewModelBase(IEventAggregator eventAggr, IRegionManager regMgr)
        {
            EventAggregator = eventAggr;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IEventAggregator EventAggregator { get; private set; }

        /// <summary>
        /// The window view model (or other owner) this view model works for. Events carry it as
        /// their Context.
        /// </summary>
        public object MyContext { get; set; }

        /// <summary>
        /// True when an event's context is this view model's own context, the same object;
        /// requests from another window are ignored.
        /// </summary>
        public bool IsValidContext(object context)
        {
            return ReferenceEquals(context, MyContext);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Overrides release what they hold when disposing is true.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
        }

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
