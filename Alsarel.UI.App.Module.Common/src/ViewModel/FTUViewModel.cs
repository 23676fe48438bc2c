/*
 * Runs the first-run tutorial dialog. The constructor resolves four panels from the Unity
 * container into a linked list in display order, points CurrentPanel at the first node and builds
 * a local file URI for a page that the view loads once its window has loaded. Next and Prev move
 * CurrentPanel one node along the list and then refresh both commands, so each button is enabled
 * only while a neighbour exists. ShowFTU opens the view with the context stored on the base class,
 * and Close only closes the view.
 */
namespace Alsarel.UI.App.Module.Common.ViewModel
{
    using Resources = Alsarel.Resources.Common.Properties.Resources;

    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Controls;

    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Unity;

    using Alsarel.UI.App.Module.Common.View;
    using Alsarel.UI.App.Module.Common.View.FTU;
    using Alsarel.UI.Common;
    using Alsarel.UI.Common.Events;

    /// <summary>
    /// View model for the first-run tutorial. Panels are held in a linked list, and Next and Prev
    /// are enabled only when a neighbouring panel exists.
    /// </summary>
    public class FTUViewModel : ViewModelBase, IFTUViewModel
    {
        #region Fields

        /// <summary>
        /// The constructor replaces this initial value with the GetFTUPath result before any
        /// command exists, so OnWindowLoadedCommand navigates to the local page unless FTUPath is
        /// set again later.
        /// </summary>
        private string _ftuPath = "http://www.camera-maker.example";
        private readonly LinkedList<IFTUPanel> _panels = new LinkedList<IFTUPanel>();
        /// <summary>
        /// Always a node of _panels once the constructor has run; its Next and Previous links are
        /// the only state the navigation commands read.
        /// </summary>
        private LinkedListNode<IFTUPanel> _currentPanel;
        private IUnityContainer _container;

        #endregion

        #region Properties

        public IFTUView View { get; set; }
        public AppCommand<object> CloseCommand { get; set; }

        public AppCommand<object> WindowLoadedCommand { get; set; }
        public AppCommand<object> NextCommand { get; set; }
        public AppCommand<object> PrevCommand { get; set; }

        public string FTUPath
        {
            get
            {
                return _ftuPath;
            }

            set
            {
                if (_ftuPath != value)
                {
                    _ftuPath = value;
                    OnPropertyChanged("FTUPath");
                }
            }
        }

        public LinkedListNode<IFTUPanel> CurrentPanel
        {
            get
            {
                return _currentPanel;
            }

            set
            {
                if (_currentPanel != value)
                {
                    _currentPanel = value;
                    OnPropertyChanged("CurrentPanel");
                }
            }
        }

        #endregion

        #region Constructors

        public FTUViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IFTUView view, IUnityContainer container)
            : base(eventAggr, regMgr)
        {
            _container = container;

            // The view is wired before FTUPath and CurrentPanel are assigned, so their change
            // notifications are raised while the view already holds this view model.
            View = view;
            View.ViewModel = this;

            // GetPanels must run before the commands are created, because their can-execute checks
            // dereference CurrentPanel.
            FTUPath = GetFTUPath();
            GetPanels();

            CloseCommand = new AppCommand<object>(OnCloseCommand);

            WindowLoadedCommand = new AppCommand<object>(OnWindowLoadedCommand);

            NextCommand = new AppCommand<object>(OnNextCommand, CanNextCommand);
            PrevCommand = new AppCommand<object>(OnPrevCommand, CanPrevCommand);
        }

        #endregion
        
        #region Public Methods
        
        public void ShowFTU()
        {
            View.ShowView(MyContext);
        }

        #endregion Public Methods

        #region Command Handlers

        private void OnWindowLoadedCommand(object param)
        {
            View.Navigate(FTUPath);
        }

        private void OnCloseCommand(object arg)
        {
            CloseView(false);
        }

        private void OnNextCommand(object arg)
        {
            // The guard repeats CanNextCommand, so a call while the button is disabled leaves
            // CurrentPanel and the commands untouched.
            if (CurrentPanel.Next != null)
            {
                CurrentPanel = CurrentPanel.Next;
                UpdateCommands();
            }
        }

        private bool CanNextCommand(object arg)
        {
            return CurrentPanel.Next != null;
        }

        private void OnPrevCommand(object arg)
        {
            if (CurrentPanel.Previous != null)
            {
                CurrentPanel = CurrentPanel.Previous;
                UpdateCommands();
            }
        }

        /// <summary>
        /// With the four panels from GetPanels, the first node has no Previous, so Prev starts
        /// disabled; after three Next calls the fourth node has no Next, so Next is disabled.
        /// </summary>
        private bool CanPrevCommand(object arg)
        {
            return CurrentPanel.Previous != null;
        }

        /// <summary>
        /// Both commands are refreshed after every move, because one step can change the answer for
        /// both buttons at once.
        /// </summary>
        private void UpdateCommands()
        {
            NextCommand.RaiseCanExecuteChanged();
            PrevCommand.RaiseCanExecuteChanged();
        }

        #endregion

        private void CloseView(bool result)
        {
            View.CloseView();
        }

        /// <summary>
        /// The order in which panels are added is the order in which they are shown; the third
        /// panel is its own type rather than an image panel.
        /// </summary>
        private void GetPanels()
        {
            IFTUImagePanel assetPanel = _container.Resolve<IFTUImagePanel>();
            assetPanel.PanelImage = Alsarel.UI.Common.Controls.Utils.GetFTUPath("ftu1.png", localeDependent: true);
            _panels.AddLast(assetPanel);

            assetPanel = _container.Resolve<IFTUImagePanel>();
            assetPanel.PanelImage = Alsarel.UI.Common.Controls.Utils.GetFTUPath("ftu2.png", localeDependent: true);
            _panels.AddLast(assetPanel);

            // This panel is added as resolved, with no PanelImage assigned.
            _panels.AddLast(_container.Resolve<IFTUPanel3>());

            assetPanel = _container.Resolve<IFTUImagePanel>();
            assetPanel.PanelImage = Alsarel.UI.Common.Controls.Utils.GetFTUPath("ftu4.png", localeDependent: true);
            _panels.AddLast(assetPanel);

            CurrentPanel = _panels.First;
        }

        /// <summary>
        /// Builds a file URI to the tutorial page under the FTU folder next to the executable, in
        /// the resource-named subfolder.
        /// </summary>
        private string GetFTUPath()
        {
            string ftuPath = string.Empty;
            // The base folder comes from the running executable's own path rather than the working
            // directory.
            string location = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            string path = Path.Combine(location, "FTU", Resources.FTUPath, Resources.FTUFile);

            ftuPath = @"file:///" + path;
            return ftuPath;
        }

        /// <summary>
        /// The explicit interface member forwards to the base property, so a context set through
        /// IFTUViewModel is the one ShowFTU passes to the view.
        /// </summary>
        object IFTUViewModel.MyContext
        {
            get { return base.MyContext; }
            set { base.MyContext = value; }
        }
   }
}
