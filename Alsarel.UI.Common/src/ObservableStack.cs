using System.Collections.Generic;
using System.ComponentModel;

namespace Alsarel.UI.Common
{
    /// <summary>
    /// A stack that raises PropertyChanged("Count") whenever Push, Pop or Clear changes it, so
    /// undo and redo buttons can follow it.
    /// </summary>
    public class ObservableStack<T> : INotifyPropertyChanged
    {
        private readonly Stack<T> _items = new Stack<T>();

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get { return _items.Count; }
        }

        public void Push(T item)
        {
            _items.Push(item);
            OnPropertyChanged("Count");
        }

        public T Pop()
        {
            T item = _items.Pop();
            OnPropertyChanged("Count");
            return item;
        }

        public void Clear()
        {
            _items.Clear();
            OnPropertyChanged("Count");
        }

        private void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
