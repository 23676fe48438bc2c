/*
 * Shows a templated preview of the dragged data that follows the pointer on an adorner layer. It
 * hosts one ContentPresenter whose Content is the adorner itself, so the DataTemplate binds to
 * AdornerItems, IsMove and DragTypeMessage, which raise change notifications. UpdatePosition
 * stores new offsets and asks the layer to refresh, and GetDesiredTransform then appends them as a
 * translation. Detach removes the adorner from the layer it joined in the constructor.
 */
using Alsarel.Resources.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Alsarel.UI.Common.Behaviors
{
    public class DragAdorner : Adorner, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private ContentPresenter _contentPresenter;
        private AdornerLayer _adornerLayer;
        private double _leftOffset;
        private double _topOffset;
        private object _items;
        private bool _isMove;
        private string _dragTypeMessage = string.Empty;

        public bool IsMove
        {
            get { return _isMove; }
            set { if (_isMove != value) { _isMove = value; OnPropertyChanged("IsMove"); } }
        }

        /// <summary>
        /// The change check is a reference comparison, since both sides are typed object.
        /// </summary>
        public object AdornerItems
        {
            get
            {
                return _items;
            }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    OnPropertyChanged("Items");
                }
            }
        }

        public string DragTypeMessage
        {
            get
            {
                return _dragTypeMessage;
            }
            set
            {
                if (_dragTypeMessage != value)
                {
                    _dragTypeMessage = value;
                    OnPropertyChanged("DragTypeMessage");
                }
            }
        }

        protected void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// The properties are set before the presenter exists, and then Content is set to this
        /// adorner, so the template reads their current values when it binds.
        /// </summary>
        public DragAdorner(object data, DataTemplate dataTemplate, UIElement adornedElement, AdornerLayer adornerLayer, bool isMove)
            : base(adornedElement)
        {
            _adornerLayer = adornerLayer;
            AdornerItems = data;
            IsMove = isMove;
            SetMessage(isMove);
            _contentPresenter = new ContentPresenter();
            _contentPresenter.Content = this;
            _contentPresenter.ContentTemplate = dataTemplate;
            _contentPresenter.Opacity = 1.0;
            _adornerLayer.Add(this);
        }

        /// <summary>
        /// Picks the localized move or copy caption from the shared resources; the setter raises a
        /// notification only when the text changes.
        /// </summary>
        private void SetMessage(bool isMove)
        {
            if (isMove)
            {
                DragTypeMessage = Alsarel.Resources.Common.Properties.Resources.MoveDragType;
            }
            else
            {
                DragTypeMessage = Alsarel.Resources.Common.Properties.Resources.CopyDragType;
            }
        }

        /// <summary>
        /// The adorner takes the template's desired size; the presenter is arranged at the origin,
        /// and the transform supplies the on-screen position.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            _contentPresenter.Measure(constraint);
            return _contentPresenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _contentPresenter;
        }

        /// <summary>
        /// The presenter is the only visual child, so the index passed to GetVisualChild can only
        /// be 0.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Calling Update makes the layer ask again for GetDesiredTransform, which picks up the new
        /// offsets.
        /// </summary>
        public void UpdatePosition(double left, double top, bool isMove)
        {
            this._leftOffset = left;
            this._topOffset = top;
            if (_adornerLayer != null)
            {
                _adornerLayer.Update(AdornedElement);
                SetMessage(isMove);
            }
        }

        /// <summary>
        /// The translation comes after the base transform, so left 30 and top 15 shift the preview
        /// 30 right and 15 down from where the layer would otherwise place it.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(this._leftOffset, this._topOffset));
            return result;
        }

        public void Detach()
        {
            _adornerLayer.Remove(this);
        }
    }
}
