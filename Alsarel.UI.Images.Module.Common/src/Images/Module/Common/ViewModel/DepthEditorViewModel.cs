/*
 * Drives a depth map editing view. When a picture is assigned, its depth map is loaded, converted
 * to a 32-bit bitmap, rotated to match the picture's orientation and scanned into a 256-bin
 * histogram. The histogram's minimum and spread set the depth range the brush may paint. Brush
 * size, shape, opacity and grey level live in a shared BrushParameters object, which is turned
 * into ink drawing attributes and a fill brush for the view. Undo, redo, save, brush and view-mode
 * requests arrive as commands or as context-filtered aggregated events and are forwarded to the
 * view, which reports stroke counts back through UpdateStrokes. Saving writes the focus range as
 * JSON and the edited map as PNG into the picture's folder, then hands the PNG to the library
 * provider.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Controls.Ink;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public class DepthEditorViewModel : ViewModelBase, IDepthEditorViewModel
    {
        private ILibraryProvider _libraryProvider;

        private IPicture _CurrentPicture;
        private BitmapSource _DepthMap;
        private BitmapSource _SavedBitmap;
        private WriteableBitmap _CurrentBitmap;
        /// <summary>
        /// Lower bound and width of the depth range, in 0–255 grey levels. They start at the full
        /// range, 0 and 255, until a histogram or the auto-contrast step replaces them.
        /// </summary>
        private float _innerMin = 0;
        private float _innerSpread = 255;
        private int _ScaledSize;
        private bool _AutoContrastOn = false;
        /// <summary>
        /// Float flag, 1 or 0, mirroring _AutoContrastOn for bindings that need a number.
        /// </summary>
        private float _ShowAutoContrast;
        /// <summary>
        /// Stroke counts last reported through UpdateStrokes. CanUndo and CanRedo are derived from
        /// them.
        /// </summary>
        private Int32 _undoCount;
        private Int32 _redoCount;
        private bool _CanUndo;
        private bool _CanRedo;
        private PictureMode _pictureMode = PictureMode.Normal;
        private PickerMode _pickerMode = PickerMode.Brush;
        private DepthViewMode _DepthMode = DepthViewMode.GrayScale;
        private double _Opacity = 1.0f;
        /// <summary>
        /// Float flag: 1 while a coloured depth view mode is active, 0 in grayscale.
        /// </summary>
        private float _showHighlight;
        private byte _MinimumDepth = 0;
        private ImageBrush _GradientMap;

        /// <summary>
        /// Default ink settings: an opaque black 10×10 tip that ignores stylus pressure.
        /// UpdateDrawingAttributes replaces them in the constructor.
        /// </summary>
        private DrawingAttributes _drawingAttribs = new DrawingAttributes
            {
                Color = Color.FromArgb(255, 0, 0, 0),
                Width = 10,
                Height = 10,
                IgnorePressure = true
            };

        /// <summary>
        /// Gradient brushes for the coloured view modes. They are built once in the constructor,
        /// and DepthMode hands one of them to GradientMap.
        /// </summary>
        private ImageBrush _redScale;
        private ImageBrush _blueScale;
        private ImageBrush _blueRedScale;
        private DepthBrush _SelectedDepthBrush = DepthBrush.Pencil;
        private BrushParameters _BrushSettings = new BrushParameters();
        private Color _LightColor = Colors.Yellow;
        private Color _DarkColor = Colors.Red;
        /// <summary>
        /// Bounds for the brush grey level. The InnerMin and InnerSpread setters recompute them,
        /// and PrimaryColor is clamped into them.
        /// </summary>
        private byte _MaximumDepth = 255;

        private SolidColorBrush _DepthColor = new SolidColorBrush(Color.FromArgb(255, 195, 195, 195));
        private Brush _BrushFill = new SolidColorBrush(Colors.White);
        private HistogramData _DepthHistogram = new HistogramData();

        /// <summary>
        /// The view is linked both ways before anything else, because UpdateDrawingAttributes,
        /// View.UpdateBrush and the later property setters all call into View.
        /// </summary>
        public DepthEditorViewModel(IEventAggregator eventAggr,
                                    IRegionManager regMgr,
                                    IDepthEditorView view,
                                    ILibraryProvider libraryProvider)
            : base(eventAggr, regMgr)
        {
            View = view;
            View.ViewModel = this;

            this._libraryProvider = libraryProvider;

            // Builds DepthColor, BrushFill and DrawingAttribs from the initial BrushSettings. This
            // runs before the view is asked to update its brush, so the brush can be read from the
            // new values.
            UpdateDrawingAttributes();
           
            // From here on, size and hardness changes in BrushSettings flow back into the drawing
            // attributes. Dispose removes this handler.
            BrushSettings.PropertyChanged += BrushSettings_PropertyChanged;
           
            View.UpdateBrush();

            // Create Approriate Commands.
            GoBackCommand = new AppCommand<object>(OnGoBackCommand, CanGoBackCommand);
            UndoBrushCommand = new AppCommand<object>(OnUndoBrushCommand, CanUndoBrushCommand);
            RedoBrushCommand = new AppCommand<object>(OnRedoBrushCommand, CanRedoBrushCommand);
            SaveCommand = new AppCommand<object>(OnSaveCommand, CanSaveCommand);
            BrushPickerCommand = new AppCommand<object>(OnBrushPickerCommand, CanBrushPickerCommand);
            SetMarqueeCommand = new AppCommand<object>(OnSetMarqueeCommand, CanSetMarqueeCommand);
            ColorPickerCommand = new AppCommand<object>(OnColorPickerCommand, CanColorPickerCommand);
            ViewModeCommand = new AppCommand<object>(OnViewModeCommand, CanViewModeCommand);
            RejectCommand = new AppCommand<object>(OnRejectCommand, CanRejectCommand);

            // Hook up Undo/Redo Depth Stroke
            EventAggregator.GetEvent<UndoDepthStrokeEvent>().Subscribe(OnUndoDepthStrokeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<RedoDepthStrokeEvent>().Subscribe(OnRedoDepthStrokeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<RestoreDepthMapEvent>().Subscribe(OnRestoreDepthMapEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SaveDepthMapEvent>().Subscribe(OnSaveDepthMapEvent, ThreadOption.UIThread, false); 

            EventAggregator.GetEvent<ChangeBrushSizeEvent>().Subscribe(OnChangeBrushSizeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ChangeBrushTypeEvent>().Subscribe(OnChangeBrushTypeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ChangeBrushOpacityEvent>().Subscribe(OnChangeBrushOpacityEvent, ThreadOption.UIThread, false); 

            // The gradient images are loaded as application resources. GradientMap stays null
            // until DepthMode first switches to a coloured mode.
            _redScale = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Images/DepthEditor/RedScale.png")));
            _blueScale = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Images/DepthEditor/BlueScale.png")));
            _blueRedScale = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Images/DepthEditor/BlueRedScale.png")));
        }

        public override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The handler is detached only on an explicit dispose, from whichever BrushParameters
            // object BrushSettings holds at that time.
            if (disposing)
            {
                BrushSettings.PropertyChanged -= BrushSettings_PropertyChanged;
            }
        }

        #region IDepthEditorViewModel

        /// <summary>
        /// Explicit interface member that forwards to the base class MyContext. The handlers below
        /// use that context to accept only events aimed at this editor instance.
        /// </summary>
        object IDepthEditorViewModel.MyContext
        {
            get { return MyContext; }
            set { MyContext = value; }
        }

        #endregion

        #region Properties

        public IDepthEditorView View { get; set; }

        public IPicture CurrentPicture
        {
            get
            {
                return _CurrentPicture;
            }
            set
            {
                if (_CurrentPicture != value)
                {
                    _CurrentPicture = value;

                    OnPropertyChanged("CurrentPicture");

                    // The view's strokes are cleared as soon as the picture changes, before the
                    // new depth map is loaded.
                    View.Clear(true);

                    // Auto contrast is reset through the field rather than the setter, so
                    // UpdateAutoContrast and the histogram event are not triggered by a picture
                    // change. It is reset before the new histogram, so the brush range is not
                    // clamped to it.
                    _AutoContrastOn = false;
                    OnPropertyChanged("AutoContrastOn");

                    // A null picture loads nothing, so DepthMap and the histogram keep their
                    // previous values.
                    if (_CurrentPicture != null)
                    {
                        GetDepthMap();
                    }
                }
            }
        }

        public BitmapSource SavedBitmap
        {
            get { return _SavedBitmap; }
            set
            {
                if (_SavedBitmap != value)
                {
                    _SavedBitmap = value;
                    OnPropertyChanged("SavedBitmap");
                }
            }
        }

        /// <summary>
        /// Raises a change notification on every assignment, including the same bitmap or null, as
        /// UpdateBitmap does on purpose.
        /// </summary>
        public WriteableBitmap CurrentBitmap
        {
            get { return _CurrentBitmap; }
            set
            {
                _CurrentBitmap = value;
                OnPropertyChanged("CurrentBitmap");
            }
        }

        public ImageBrush GradientMap
        {
            get { return _GradientMap; }
            set
            {
                if (_GradientMap != value)
                {
                    _GradientMap = value;
                    OnPropertyChanged("GradientMap");
                }
            }
        }

        /// <summary>
        /// Assigning a new non-null map rebuilds CurrentBitmap and then the histogram. The order
        /// matters, because CalcHistogram reads _CurrentBitmap. Reassigning the same reference does
        /// nothing.
        /// </summary>
        public BitmapSource DepthMap
        {
            get { return _DepthMap; }
            set
            {
                if (_DepthMap != value)
                {
                    _DepthMap = value;
                    OnPropertyChanged("DepthMap");                  

                    if (_DepthMap != null)
                    {
                        UpdateBitmap();
                        CalcHistogram();
                    }
                }
            }
        }

        public DepthViewMode DepthMode
        {
            get { return _DepthMode; }
            set
            {
                if (_DepthMode != value)
                {
                    _DepthMode = value;
                    OnPropertyChanged("DepthMode");

                    // The highlight is forced to 0 before the colours change and set again
                    // afterwards. Switching between two coloured modes therefore raises
                    // ShowHighlight changes 1→0→1.
                    ShowHighlight = 0;
                    switch (_DepthMode)
                    {
                        // Grayscale does not touch GradientMap, so the last coloured gradient
                        // stays assigned but is not highlighted.
                        case DepthViewMode.GrayScale:
                            LightColor = Colors.White;
                            DarkColor = Colors.Black;
                            break;

                        case DepthViewMode.RedScale:
                            LightColor = Colors.Orange;
                            DarkColor = Colors.Red;
                            GradientMap = _redScale;
                            break;

                        case DepthViewMode.BlueScale:
                            LightColor = Colors.Cyan;
                            DarkColor = Colors.Blue;
                            GradientMap = _blueScale;
                            break;

                        case DepthViewMode.BlueRedScale:
                            LightColor = Colors.Cyan;
                            DarkColor = Colors.Red;
                            GradientMap = _blueRedScale;
                            break;
                    }

                    ShowHighlight = _DepthMode != DepthViewMode.GrayScale ? 1 : 0;
                }
            }
        }

        public int ScaledSize
        {
            get { return _ScaledSize; }
            set
            {
                if (_ScaledSize != value)
                {
                    _ScaledSize = value;
                    OnPropertyChanged("ScaledSize");
                }
            }
        }

        public double Opacity
        {
            get { return _Opacity; }
            set
            {
                if (_Opacity != value)
                {
                    _Opacity = value;
                    OnPropertyChanged("Opacity");
                }
            }
        }

        /// <summary>
        /// Turning auto contrast on narrows the range to the combined histogram and stroke
        /// extremes. Turning it off leaves the stored range alone but lets the depth bounds fall
        /// back to 0–255.
        /// </summary>
        public bool AutoContrastOn
        {
            get { return _AutoContrastOn; }

            set
            {
                if (_AutoContrastOn != value)
                {
                    _AutoContrastOn = value;
                    OnPropertyChanged("AutoContrastOn");

                    ShowAutoContrast = _AutoContrastOn ? 1 : 0;

                    // Runs before the histogram event is published and before the range setters
                    // below, so both see the updated _innerMin and _innerSpread.
                    UpdateAutoContrast();

                    // get new histogram data given whether to use autocontrast or not
                    EventAggregator.GetEvent<UpdateHistogramEvent>().Publish(new AlsarelUIEventArgs
                        {
                            Context = MyContext,
                            Payload = CurrentPicture
                        });

                    // it'll be the same if it's autocontrast, it'll be set to 0 if not autocontrast
                    InnerMin = _innerMin;
                    InnerSpread = _innerSpread;
                }
            }
        }

        public float ShowAutoContrast
        {
            get { return _ShowAutoContrast; }
            set
            {
                if (_ShowAutoContrast != value)
                {
                    _ShowAutoContrast = value;
                    OnPropertyChanged("ShowAutoContrast");
                }
            }
        }

        /// <summary>
        /// Every assignment recomputes MinimumDepth. With auto contrast on, the float is truncated
        /// to a byte; with it off, the bound is 0. Example: InnerMin = 40.7 with auto contrast on
        /// gives MinimumDepth 40, and a PrimaryColor of 20 is raised to 40.
        /// </summary>
        public float InnerMin
        {
            get { return _innerMin; }
            set
            {
                _innerMin = value;
                OnPropertyChanged("InnerMin");
                
                MinimumDepth = _AutoContrastOn ? (byte)_innerMin : (byte)0;
                if (PrimaryColor < _MinimumDepth)
                {
                    PrimaryColor = _MinimumDepth;
                }
                else
                {
                    // PrimaryColor is always re-announced, even when it is not moved, so bindings
                    // re-check it against the new bounds.
                    OnPropertyChanged("PrimaryColor");
                }
            }
        }

        /// <summary>
        /// The upper bound depends on _innerMin, so callers set InnerMin first, as CalcHistogram
        /// and UpdateHistogramSpread do. Example: min 40 and spread 150 give MaximumDepth 190 with
        /// auto contrast on, and 255 with it off.
        /// </summary>
        public float InnerSpread
        {
            get { return _innerSpread; }
            set
            {
                _innerSpread = value;
                OnPropertyChanged("InnerSpread");

                MaximumDepth = _AutoContrastOn ? (byte)(_innerMin + _innerSpread) : (byte)255;
                if (PrimaryColor > _MaximumDepth)
                {
                    PrimaryColor = _MaximumDepth;
                }
                else
                {
                    OnPropertyChanged("PrimaryColor");
                }
            }
        }

        public PictureMode PictureMode
        {
            get { return _pictureMode; }
            set
            {
                if (_pictureMode != value)
                {
                    _pictureMode = value;
                    OnPropertyChanged("PictureMode");
                    // The view is told only when the mode really changes, and only whether the
                    // colour picker is now active.
                    View.ColorPicking(_pictureMode == PictureMode.ColorPicker);
                }
            }
        }

        public PickerMode DepthPickerMode
        {
            get { return _pickerMode; }
            set
            {
                if (_pickerMode != value)
                {
                    _pickerMode = value;
                    OnPropertyChanged("DepthPickerMode");
                }
            }
        }

        public bool CanRedo
        {
            get { return _CanRedo; }
            // Set only by UpdateStrokes. The undo, redo and save commands read these values in
            // their CanExecute delegates.
            private set
            {
                if (_CanRedo != value)
                {
                    _CanRedo = value;
                    OnPropertyChanged("CanRedo");
                }
            }
        }

        public bool CanUndo
        {
            get { return _CanUndo; }
            private set
            {
                if (_CanUndo != value)
                {
                    _CanUndo = value;
                    OnPropertyChanged("CanUndo");
                }
            }
        }

        public float ShowHighlight
        {
            get { return _showHighlight; }
            set
            {
                if (_showHighlight != value)
                {
                    _showHighlight = value;
                    OnPropertyChanged("ShowHighlight");
                }
            }
        }

        public Color DarkColor
        {
            get { return _DarkColor; }
            set
            {
                if (_DarkColor != value)
                {
                    _DarkColor = value;
                    OnPropertyChanged("DarkColor");
                }
            }
        }

        public Color LightColor
        {
            get { return _LightColor; }
            set
            {
                if (_LightColor != value)
                {
                    _LightColor = value;
                    OnPropertyChanged("LightColor");
                }
            }
        }

        /// <summary>
        /// MinimumDepth and MaximumDepth notify on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public byte MinimumDepth
        {
            get { return _MinimumDepth; }
            set
            {
                _MinimumDepth = value;
                OnPropertyChanged("MinimumDepth");
            }
        }

        public byte MaximumDepth
        {
            get { return _MaximumDepth; }
            set
            {
                _MaximumDepth = value;
                OnPropertyChanged("MaximumDepth");
            }
        }
        
        /// <summary>
        /// The brush grey level lives in BrushSettings.BrushColor rather than a field of its own.
        /// Changing it rebuilds the drawing attributes directly, because
        /// BrushSettings_PropertyChanged reacts only to size and hardness.
        /// </summary>
        public byte PrimaryColor
        {
            get { return _BrushSettings.BrushColor; }
            set
            {
                if (_BrushSettings.BrushColor != value)
                {
                    _BrushSettings.BrushColor = value;
                    OnPropertyChanged("PrimaryColor");
                    UpdateDrawingAttributes();
                }
            }
        }

        public SolidColorBrush DepthColor
        {
            get { return _DepthColor; }

            set
            {
                if (_DepthColor != value)
                {
                    _DepthColor = value;
                    OnPropertyChanged("DepthColor");
                }
            }
        }

        public HistogramData DepthHistogram
        {
            get { return _DepthHistogram; }
            set
            {
                if (_DepthHistogram != value)
                {
                    _DepthHistogram = value;
                    OnPropertyChanged("DepthHistogram");
                }
            }
        }

        /// <summary>
        /// Always pushes the renderer to the view, even when the same brush is chosen again.
        /// </summary>
        public DepthBrush SelectedDepthBrush
        {
            get { return _SelectedDepthBrush; }

            set
            {
                _SelectedDepthBrush = value;
                OnPropertyChanged("SelectedDepthBrush");

                View.SetRenderer(_SelectedDepthBrush);
            }
        }

        public BrushParameters BrushSettings
        {
            get { return _BrushSettings; }
            set
            {
                if (_BrushSettings != value)
                {
                    _BrushSettings = value;
                    OnPropertyChanged("BrushSettings");
                }
            }
        }

        public DrawingAttributes DrawingAttribs
        {
            get { return _drawingAttribs; }

            set
            {
                if (_drawingAttribs != value)
                {
                    _drawingAttribs = value;
                    OnPropertyChanged("DrawingAttribs");
                }
            }
        }

        public Brush BrushFill
        {
            get { return _BrushFill; }

            set
            {
                if (_BrushFill != value)
                {
                    _BrushFill = value;
                    OnPropertyChanged("BrushFill");
                }
            }
        }

        #endregion Properties

        #region Commands

        public AppCommand<object> GoBackCommand { get; set; }
        public AppCommand<object> UndoBrushCommand { get; set; }
        public AppCommand<object> RedoBrushCommand { get; set; }
        public AppCommand<object> SaveCommand { get; set; }
        public AppCommand<object> BrushPickerCommand { get; set; }
        public AppCommand<object> SetMarqueeCommand { get; set; }
        public AppCommand<object> ColorPickerCommand { get; set; }
        public AppCommand<object> ViewModeCommand { get; set; }
        public AppCommand<object> RejectCommand { get; set; }

        #endregion Commands

        #region Public Methods

        /// <summary>
        /// Save the new depth map.
        /// </summary>
        public void Save()
        {
            OnSaveCommand(null);
        }

        /// <summary>
        /// The view is asked to switch the temporary picker only when the request differs from the
        /// current mode. Example: isOn = true while already in ColorPicker mode makes no call.
        /// </summary>
        public void TogglePicker(bool isOn)
        {
            if ((isOn && PictureMode != PictureMode.ColorPicker) ||
                (!isOn && PictureMode == PictureMode.ColorPicker))
            {
                View.SetTemporaryPicker(isOn);
            }
        }

        /// <summary>
        /// Exits the depth editor
        /// </summary>
        public void ExitMode()
        {
            OnGoBackCommand(null);
        }

        /// <summary>
        /// Receives the view's undo and redo stack sizes. The command states are then re-queried
        /// and other listeners in the same context are notified.
        /// </summary>
        public void UpdateStrokes(int undoCount, int redoCount)
        {
            _undoCount = undoCount;
            _redoCount = redoCount;

            CanUndo = _undoCount > 0;
            CanRedo = _redoCount > 0;

            UpdateCommands();

            EventAggregator.GetEvent<UpdateStrokesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
        }

        /// <summary>
        /// Merges the depth histogram's range with the range of the drawn strokes. The stroke
        /// bounds start at the float extremes, so if GetStrokeHistogram leaves them untouched, Min
        /// and Max fall back to the histogram's values. Example: histogram 30..200 and strokes
        /// 10..220 give innerMin 10 and innerSpread 210.
        /// </summary>
        public void GetCompositeHistogramData(WriteableBitmap nWB, ref float innerMin, ref float innerSpread)
        {
            float oldMin = (float)DepthHistogram.MinValue;
            float oldMax = (float)DepthHistogram.MaxValue;

            float rMin = Single.MaxValue;
            float rMax = Single.MinValue;
            View.GetStrokeHistogram(ref rMin, ref rMax);

            innerMin = Math.Min(oldMin, rMin);

            float newMax = Math.Max(oldMax, rMax);

            innerSpread = newMax - innerMin;
        }

        /// <summary>
        /// Widens the caller's running range to include newcolor. Only one side can move, because
        /// of the else-if. Example: range 40..180 with newcolor 200 becomes 40..200, giving
        /// InnerMin 40 and InnerSpread 160. A colour inside the range leaves the values as they
        /// are, but the event is still published.
        /// </summary>
        public void UpdateHistogramSpread(byte newcolor, ref float colorMin, ref float colorMax)
        {
            if (newcolor < colorMin)
            {
                colorMin = (float)newcolor;
            }
            else if (newcolor > colorMax)
            {
                colorMax = (float)newcolor;
            }

            InnerMin = colorMin;
            InnerSpread = colorMax - colorMin;

            EventAggregator.GetEvent<UpdateHistogramEvent>().Publish(new AlsarelUIEventArgs
            {
                Context = MyContext,
                Payload = CurrentPicture
            });           
        }

        #endregion Public Methods

        #region Private Methods

        private void UpdateAutoContrast()
        {
            // The locals start at the stored range. They only matter when auto contrast is on,
            // because then GetCompositeHistogramData overwrites them.
            var iSpread = _innerSpread;
            var iMin = _innerMin;

            if (_AutoContrastOn)
            {
                // comparing histogram values from strokes and from depth histograms to find true min and max
                GetCompositeHistogramData(null, ref iMin, ref iSpread);

                // The fields are written directly, without the setters. AutoContrastOn reassigns
                // InnerMin and InnerSpread itself afterwards to recompute the depth bounds.
                _innerMin = iMin;
                _innerSpread = iSpread;
            }
        }

        private void UpdateBitmap()
        {
            // Clearing first makes bindings drop the old bitmap before the new one is built.
            CurrentBitmap = null;

            FormatConvertedBitmap converted = new FormatConvertedBitmap();
            converted.BeginInit();
            converted.Source = _DepthMap;
            // The depth map is forced into a 32-bit layout so each pixel can be read as one int in
            // CalcHistogram.
            converted.DestinationFormat = PixelFormats.Bgr32;
            converted.EndInit();
            WriteableBitmap temp = new WriteableBitmap(converted);
            // Requires CurrentPicture to be non-null. Orientation 1 keeps the bitmap as loaded.
            // Orientations 3, 6 and 8 rotate by 180, 90 and 270 degrees. Any other value leaves
            // the angle at 0.
            if (CurrentPicture.ViewParameters.orientation != 1)
            {
                int ang = 0;
                if (CurrentPicture.ViewParameters.orientation == 3)
                {
                    ang = 180;
                }
                else if (CurrentPicture.ViewParameters.orientation == 6)
                {
                    ang = 90;
                }
                else if (CurrentPicture.ViewParameters.orientation == 8)
                {
                    ang = 270;
                }
                temp = temp.Rotate(ang);
            }

            // A new WriteableBitmap is wrapped around the result, so CurrentBitmap is a separate
            // object from the rotated temp.
            CurrentBitmap = new WriteableBitmap(temp);
        }

        /// <summary>
        /// Counts how often each grey level occurs in the current bitmap and records the lowest and
        /// highest level. These become the editor's depth range.
        /// </summary>
        private unsafe void CalcHistogram()
        {
            if (_CurrentPicture != null)
            {
                // The scan works on a clone, so the displayed CurrentBitmap is not locked while
                // its pixels are read.
                WriteableBitmap calcBitmap = _CurrentBitmap.Clone();

                // Min and max start at the opposite extremes, so the first pixel scanned replaces
                // both.
                DepthHistogram.MinValue = int.MaxValue;
                DepthHistogram.MaxValue = int.MinValue;
                DepthHistogram.RedValues = new int[256];
                DepthHistogram.TotalPixels = calcBitmap.PixelWidth * calcBitmap.PixelHeight;

                using (var context = calcBitmap.GetBitmapContext())
                {
                    for (int i = 0; i < calcBitmap.PixelWidth; i++)
                    {
                        for (int j = 0; j < calcBitmap.PixelHeight; j++)
                        {
                            // Row-major index: the pixel at column i and row j sits j rows of
                            // context.Width pixels into the buffer.
                            int index = j * context.Width + i;
                            int pixel = context.Pixels[index];
                            byte alpha = (byte)(pixel >> 24);

                            // An alpha of 0 is treated as 1 to avoid dividing by zero.
                            int scale = alpha;
                            if (scale == 0)
                            {
                                scale = 1;
                            }
                            // The red channel is divided by alpha in 8.8 fixed point. Example:
                            // alpha 255 gives scale 0xFF00/255 = 256, so a red of 120 yields
                            // (120·256)>>8 = 120. The byte cast keeps only the low 8 bits of
                            // larger results.
                            scale = 0xFF00 / scale;

                            byte value = (byte)((((pixel >> 16) & 0xFF) * scale) >> 8);

                            // The value is a byte, so it always indexes within the 256-entry
                            // array.
                            DepthHistogram.RedValues[value] += 1;
                            if (value < DepthHistogram.MinValue)
                            {
                                DepthHistogram.MinValue = value;
                            }
                            if (value > DepthHistogram.MaxValue)
                            {
                                DepthHistogram.MaxValue = value;
                            }
                        }
                    }
                }

                // New picture, so needs new histogram info           
                InnerMin = DepthHistogram.MinValue;
                InnerSpread = DepthHistogram.MaxValue - DepthHistogram.MinValue;

                // updates histogram in UI from InnerMin and Spread
                EventAggregator.GetEvent<UpdateHistogramEvent>().Publish(new AlsarelUIEventArgs
                {
                    Context = MyContext,
                    Payload = CurrentPicture
                });            
            }
        }

        /// <summary>
        /// Builds a neutral grey from the single byte level, for example 128 → RGB(128,128,128). A
        /// new DrawingAttributes object is created each time, so the reference check in the setter
        /// always raises a change.
        /// </summary>
        private void UpdateDrawingAttributes()
        {
            DepthColor = new SolidColorBrush(Color.FromRgb(_BrushSettings.BrushColor, _BrushSettings.BrushColor,
                                                            _BrushSettings.BrushColor));

            GetBrushFill();

            DrawingAttribs = new DrawingAttributes
            {
                Color = Color.FromArgb(255, _BrushSettings.BrushColor, _BrushSettings.BrushColor,
                                        _BrushSettings.BrushColor),
                Width = _BrushSettings.BrushSize,
                Height = _BrushSettings.BrushSize,
                IgnorePressure = true
            };
        }

        private void GetBrushFill()
        {
            // A clone is used so that forcing the colour to white does not change the real brush
            // level in BrushSettings.
            var bSettings = _BrushSettings.Clone();
            bSettings.BrushColor = 255; // white because we use a different method for masking that would be overridden by this color
            BrushFill = CanvasUtilities.GetBrush(bSettings, 1f);
        }

        /// <summary>
        /// The go-back, colour-picker, view-mode and reject commands are not refreshed here.
        /// </summary>
        private void UpdateCommands()
        {
            UndoBrushCommand.RaiseCanExecuteChanged();
            RedoBrushCommand.RaiseCanExecuteChanged();

            SaveCommand.RaiseCanExecuteChanged();
            BrushPickerCommand.RaiseCanExecuteChanged();
            SetMarqueeCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// DepthMap is assigned synchronously, which converts the bitmap and computes the histogram
        /// before the first await. After a 500 ms pause, the view's strokes are cleared again.
        /// </summary>
        private async void GetDepthMap()
        {
            DepthMap = CurrentPicture.LoadDepthMap();
            await Task.Delay(500);
            View.Clear(true);
        }

        #endregion Private Methods

        #region Event Handlers

        private void OnUndoDepthStrokeEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                OnUndoBrushCommand(null);
            }
        }

        private void OnRedoDepthStrokeEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                OnRedoBrushCommand(null);
            }
        }

        private void OnRestoreDepthMapEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                View.Clear(false);
            }
        }

        private void OnSaveDepthMapEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                OnSaveCommand(null);
            }
        }

        private void OnChangeBrushSizeEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // The payload must be a bool: true grows the brush by one unit and false shrinks
                // it by one. The size change then reaches the drawing attributes through
                // BrushSettings_PropertyChanged.
                if ((bool)eventArgs.Payload)
                {
                    BrushSettings.BrushSize += 1;
                }
                else
                {
                    BrushSettings.BrushSize -= 1;
                }
            }
        }

        private void OnChangeBrushTypeEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // Single-letter codes choose the brush: P is the pencil, B the brush and R the
                // marker. Any other string is ignored.
                string descr = (string)eventArgs.Payload;
                if (descr == "P")
                {
                    SelectedDepthBrush = DepthBrush.Pencil;
                }
                else if (descr == "B")
                {
                    SelectedDepthBrush = DepthBrush.Brush;
                }
                else if (descr == "R")
                {
                    SelectedDepthBrush = DepthBrush.Marker;
                }
            }
        }

        private void OnChangeBrushOpacityEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                string descr = (string)eventArgs.Payload;
                int val = 0;
                // Non-numeric payloads are ignored. A digit n sets the opacity to n tenths, and 0
                // means full opacity. Example: "3" gives 0.3, and "0" gives 1.0.
                if (Int32.TryParse(descr, out val))
                {
                    if (val == 0)
                    {
                        BrushSettings.BrushOpacity = 1.0;
                    }
                    else
                    {
                        BrushSettings.BrushOpacity = 0.1 * val;
                    }
                }
            }
        }

        private void BrushSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A size change rebuilds the attributes and refreshes the view's brush. A hardness
            // change only regenerates the fill brush, since the ink attributes do not carry
            // hardness.
            if (e.PropertyName == "BrushSize")
            {
                UpdateDrawingAttributes();
                View.UpdateBrush();
            }
            else if (e.PropertyName == "BrushHardness")
            {
                GetBrushFill();
            }
        }

        #endregion Event Handlers

        #region Command Delegates

        #region GoBack

        private void OnGoBackCommand(object arg)
        {
            // In colour-picker mode, going back only leaves the picker. A second go-back then
            // publishes GoBackEvent to leave the editor.
            if (PictureMode == PictureMode.ColorPicker)
            {
                OnColorPickerCommand(null);
            }
            else
            {
                EventAggregator.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs
                                                                {
                                                                    Context = MyContext,
                                                                    Payload = CurrentPicture
                                                                });
            }
        }

        private bool CanGoBackCommand(object arg)
        {
            return true;
        }

        #endregion GoBack

        #region Undo Brush

        private void OnUndoBrushCommand(object param)
        {
            View.Undo();
        }

        private bool CanUndoBrushCommand(object param)
        {
            return CanUndo;
        }

        #endregion Undo Brush

        #region Redo Brush

        private void OnRedoBrushCommand(object param)
        {
            // Redo receives the current depth bounds, min and min + spread (for example 40 and
            // 190), along with whether auto contrast is active.
            View.Redo(_AutoContrastOn, _innerMin, _innerMin + _innerSpread);
        }

        private bool CanRedoBrushCommand(object param)
        {
            return CanRedo;
        }

        #endregion Redo Brush

        #region Save

        private void OnSaveCommand(object param)
        {
            // The picture's focus range is truncated to whole numbers and serialized as JSON next
            // to the depth map. Both files overwrite any earlier save in the picture's folder.
            DepthInfo d = new DepthInfo();
            d.LambdaMin = (int)_CurrentPicture.ViewParameters.focusMin;
            d.LambdaMax = (int)_CurrentPicture.ViewParameters.focusMax;

            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            string dstring = jss.Serialize(d);

            string minMax = System.IO.Path.Combine(_CurrentPicture.Folder, "stack.userdepthmap.txt");
            System.IO.File.WriteAllText(minMax, dstring);

            string depthMap = System.IO.Path.Combine(_CurrentPicture.Folder, "stack.userdepthmap.png");
            // The view writes the PNG before the provider imports it. Requires _CurrentPicture to
            // be non-null.
            View.SavePNG(depthMap);
            _libraryProvider.ImportDepthMap(_CurrentPicture, depthMap);
        }

        private bool CanSaveCommand(object param)
        {
            return CanUndo;
        }

        #endregion Save

        #region Brush Picker

        private void OnBrushPickerCommand(object param)
        {
            DepthBrush newBrush;

            // The parameter is parsed as a DepthBrush name. Strings that match no member leave the
            // brush unchanged.
            if (Enum.TryParse<DepthBrush>((string)param, out newBrush))
            {
                SelectedDepthBrush = newBrush;
            }
        }

        private bool CanBrushPickerCommand(object param)
        {
            return true;
        }

        #endregion Brush Picker

        #region Marquee Selection

        private void OnSetMarqueeCommand(object param)
        {
        }

        private bool CanSetMarqueeCommand(object param)
        {
            return true;
        }

        #endregion Marquee Selection

        #region Color Picker

        /// <summary>
        /// Toggle color picking mode.
        /// </summary>
        /// <param name="param"></param>
        private void OnColorPickerCommand(object param)
        {
            // Each call flips between Normal and ColorPicker. The PictureMode setter passes the
            // new state on to the view.
            PictureMode = PictureMode == PictureMode.ColorPicker ? PictureMode.Normal : PictureMode.ColorPicker;
        }

        private bool CanColorPickerCommand(object param)
        {
            return true;
        }

        #endregion Color Picker

        #region View Mode

        private void OnViewModeCommand(object param)
        {
            DepthViewMode newMode;

            // Same name-based parsing as the brush picker. An unknown mode name keeps the current
            // view mode.
            if (Enum.TryParse<DepthViewMode>((string)param, out newMode))
            {
                DepthMode = newMode;
            }
        }

        private bool CanViewModeCommand(object param)
        {
            return true;
        }

        #endregion View Mode

        #region Reject

        private void OnRejectCommand(object param)
        {
        }

        private bool CanRejectCommand(object param)
        {
            return false;
        }

        #endregion Reject
        #endregion Command Delegates
    }
}
