using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Alsarel.UI.App.Module.Common;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
    /// <summary>
    /// The ActivityViewModel implements the ActivityViewModelInterface
    /// It provides access to all the commands and binding properties for the
    /// ActivityView
    /// </summary>
    public class ActivityViewModel : ViewModelBase, IActivityViewModel
    {
        private bool _hasActivity = false;
        private IApp _appInstance;
        private NotifyCollectionChangedEventHandler _activityAddedHandler;
        private IAppModel _appModel;
        private ObservableCollection<IOperationStatus> _selectedOps = new ObservableCollection<IOperationStatus>();
        private ILibraryProvider _libraryProvider = null;
        private bool _hasPaused = false;
        private IOperationStatus _currentOp = null;

        /// <summary>
        /// Close command
        /// </summary>
        public AppCommand<object> CloseCommand { get; set; }
        /// <summary>
        /// Cancel command which can have a list of items
        /// </summary>
        public AppCommand<object> CancelCommand { get; set; }
        /// <summary>
        /// Pause command which can have a list of items
        /// </summary>
        public AppCommand<object> PauseCommand { get; set; }
        /// <summary>
        /// Resume command which can have a list of items
        /// </summary>
        public AppCommand<object> ResumeCommand { get; set; }

        /// <summary>
        /// ClearAll command
        /// </summary>
        public AppCommand<object> ClearAllCommand { get; set; }
        /// <summary>
        /// ClearSelected command
        /// </summary>
        public AppCommand<object> ClearSelectedCommand { get; set; }
        /// <summary>
        /// CancelAll command
        /// </summary>
        public AppCommand<object> CancelAllCommand { get; set; }
        /// <summary>
        /// CancelSelected command
        /// </summary>
        public AppCommand<object> CancelSelectedCommand { get; set; }
        /// <summary>
        /// PauseAll command
        /// </summary>
        public AppCommand<object> PauseAllCommand { get; set; }
        /// <summary>
        /// PauseSelected command
        /// </summary>
        public AppCommand<object> PauseSelectedCommand { get; set; }
        /// <summary>
        /// ResumeAll command
        /// </summary>
        public AppCommand<object> ResumeAllCommand { get; set; }
        /// <summary>
        /// ResumeSelected command
        /// </summary>
        public AppCommand<object> ResumeSelectedCommand { get; set; }
        /// <summary>
        /// UpdateSelection command
        /// </summary>
        public AppCommand<object> UpdateSelectionCommand { get; set; }

        /// <summary>
        /// A backreference to the view. This is public to give the PresenterClass access
        /// </summary>
        public IActivityView View { get; set; }

        /// <summary>
        /// SelectedOps property
        /// </summary>
        public ObservableCollection<IOperationStatus> SelectedOps
        {
            get
            {
                return _selectedOps;
            }
            set
            {
                if (_selectedOps != value)
                {
                    _selectedOps = value;
                    this.OnPropertyChanged("SelectedOps");
                }
            }
        }

        /// <summary>
        /// HasPaused property
        /// </summary>
        public bool HasPaused
        {
            get
            {
                return _hasPaused;
            }
            set
            {
                if (_hasPaused != value)
                {
                    _hasPaused = value;
                    this.OnPropertyChanged("HasPaused");
                }
            }
        }

        /// <summary>
        /// HasActivity property
        /// </summary>
        public bool HasActivity
        {
            get
            {
                return _hasActivity;
            }
            set
            {
                if (_hasActivity != value)
                {
                    _hasActivity = value;
                    this.OnPropertyChanged("HasActivity");
                }
            }
        }

        /// <summary>
        /// CurrentApp property
        /// </summary>
        public IApp CurrentApp
        {
            get
            {
                return _appInstance;
            }
            set
            {
                if (_appInstance != value)
                {
                    _appInstance = value;
                    this.OnPropertyChanged("CurrentApp");
                }
            }
        }

        /// <summary>
        /// CurrentOperation property
        /// </summary>
        public IOperationStatus CurrentOperation
        {
            get
            {
                return _currentOp;
            }
            set
            {
                if (_currentOp != value)
                {
                    _currentOp = value;
                    this.OnPropertyChanged("CurrentOperation");
                }
            }
        }



        #region IActivityViewModel Members

        /// <summary>
        /// The context associated with this view
        /// </summary>
        object IActivityViewModel.MyContext
        {
            get { return base.MyContext; }
            set { base.MyContext = value; }
        }

        #endregion

        /// <summary>
        /// View models are constructed in Client modules and then injected.
        /// Here Commands are initializaed and a Command context (command source ui element)
        /// is set.
        /// </summary>
        /// <param name="eventAggr">The prism event aggregator service</param>
        /// <param name="view">A view instance</param>
        public ActivityViewModel
            (IEventAggregator eventAggr,
             IRegionManager regMgr,
             IActivityView view,
             IAppModel appModel,
             ILibraryProvider libraryProvider)
            : base(eventAggr, regMgr)
        {
            // The handler is kept in a field so the same delegate instance can be detached when
            // the app instance changes.
            _activityAddedHandler = new NotifyCollectionChangedEventHandler(Activities_CollectionChanged);

            // set up the view and give it a reference back to this 
            // ViewModel

            this.View = view;
            // The view's ViewModel is set before any command exists, so the view must not run
            // commands while it is being assigned.
            this.View.ViewModel = this;

            _appModel = appModel;
            _appInstance = appModel.CurrentAppInstance;

            _libraryProvider = libraryProvider;

            // Set up the commands

            this.CloseCommand = new AppCommand<object>(this.OnCloseCommand);

            // these are potentially confusing as there are two sets of commands: 1) View level commands
            // and 2) Commands that get pushed back through the core. The pushback commands also need to handle
            // potentially multiple items 
            this.CancelCommand = new AppCommand<object>(this.OnCancelCommand);
            this.PauseCommand = new AppCommand<object>(this.OnPauseCommand);
            this.ResumeCommand = new AppCommand<object>(this.OnResumeCommand);

            // Only CancelAll, CancelSelected, PauseAll and PauseSelected take a can-execute check.
            // The resume commands and UpdateSelection are always enabled.
            this.CancelAllCommand = new AppCommand<object>(this.OnCancelAllCommand,this.CanCancelAllCommand);
            this.CancelSelectedCommand = new AppCommand<object>(this.OnCancelSelectedCommand,this.CanCancelSelectedCommand);
            this.PauseAllCommand = new AppCommand<object>(this.OnPauseAllCommand,this.CanPauseAllCommand);
            this.PauseSelectedCommand = new AppCommand<object>(this.OnPauseSelectedCommand,this.CanPauseSelectedCommand);
            this.ResumeAllCommand = new AppCommand<object>(this.OnResumeAllCommand);
            this.ResumeSelectedCommand = new AppCommand<object>(this.OnResumeSelectedCommand);
            this.UpdateSelectionCommand = new AppCommand<object>(this.OnUpdateSelectionCommand);

            // evenbt subscriptions
            this.EventAggregator.GetEvent<AppUpdatedEvent>().Subscribe(this.OnAppUpdated, ThreadOption.UIThread);

            // Runs the first subscription and count by hand, because no AppUpdatedEvent may arrive
            // for an instance that already exists. When the instance is null, the collection stays
            // unwatched until the event fires.
            if (_appInstance != null)
            {
                this.OnAppUpdated(null);
            }
        }

        /// <summary>
        /// Closes this panel
        /// </summary>
        public void Close()
        {
            OnCloseCommand(null);
        }


        private void UpdateView()
        {
            // Reads the collection without a null check, so it needs a non-null app instance and
            // status collection.
            this.HasActivity = (_appInstance.OperationStatusCollection.OperationStatuses.Count > 0);
            this.UpdateCommands();
        }

        /// <summary>
        /// HasPaused becomes true as soon as any one operation is in the Paused state. An empty
        /// collection gives false.
        /// </summary>
        private void CheckPaused()
        {
            bool paused = false;
            foreach (IOperationStatus op in _appInstance.OperationStatusCollection.OperationStatuses)
            {
                if (op.State == NGOperationState.Paused)
                {
                    paused = true;
                    break;
                }
            }

            this.HasPaused = paused;
        }

        /// <summary>
        /// Raises the event on the resume commands too, even though they have no can-execute
        /// predicate, so a later predicate needs no further wiring.
        /// </summary>
        private void UpdateCommands()
        {
            this.CancelAllCommand.RaiseCanExecuteChanged();
            this.PauseAllCommand.RaiseCanExecuteChanged();
            this.ResumeAllCommand.RaiseCanExecuteChanged();
            this.CancelSelectedCommand.RaiseCanExecuteChanged();
            this.PauseSelectedCommand.RaiseCanExecuteChanged();
            this.ResumeSelectedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Method for updating VM on Activity changes
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event args</param>
        public void Activities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateView();
        }

        /// <summary>
        /// Called when the App is updated 
        /// </summary>
        /// <param name="arg"></param>
        public void OnAppUpdated(object arg)
        {
            // Detaches from the old instance's collection first, so changes there stop updating
            // this panel. Without this the handler would be attached twice.
            if (_appInstance != null)
            {
                // This must run before CurrentApp changes, because afterwards the old collection
                // can no longer be reached.
                _appInstance.OperationStatusCollection.OperationStatuses.CollectionChanged -= _activityAddedHandler;
            }

            this.CurrentApp = _appModel.CurrentAppInstance;

            // Assumes the model now holds a non-null instance, since the new instance is used
            // without a check.
            _appInstance.OperationStatusCollection.OperationStatuses.CollectionChanged += _activityAddedHandler;

            this.UpdateView();
        }

        /// <summary>
        /// Close command handler
        /// </summary>
        /// <param name="param">Optional command parameter</param>
        private void OnCloseCommand(object param)
        {
            AlsarelUIEventArgs args = new AlsarelUIEventArgs();
            args.Context = this.MyContext;
            // A false payload asks the listener to hide the activities panel.
            args.Payload = false;
            this.EventAggregator.GetEvent<ShowActivitiesEvent>().Publish(args);
        }

        /// <summary>
        /// Cancel command handler
        /// </summary>
        /// <param name="param">The operation to be canceled</param>
        private void OnCancelCommand(object param)
        {
            if (param is IOperationStatus)
            {
                IOperationStatus op = param as IOperationStatus;
                if (op.CanBeCanceled)
                {
                    op.Cancel();
                }

                // Paused state and command states are rechecked even when the operation refused
                // the cancel.
                CheckPaused();
                UpdateCommands();
            }
        }

        /// <summary>
        /// Resume operation command handler
        /// </summary>
        /// <param name="param">The operation to be resumed</param>
        private void OnResumeCommand(object param)
        {
            if (param is IOperationStatus)
            {
                IOperationStatus op = param as IOperationStatus;
                    // Resume is called without a capability check, unlike Cancel and Pause.
                    op.Resume();

                CheckPaused();
                UpdateCommands();
            }
        }

        /// <summary>
        /// Pause operation command handler
        /// </summary>
        /// <param name="param">The operation to be paused</param>
        private void OnPauseCommand(object param)
        {
            if (param is IOperationStatus)
            {
                IOperationStatus op = param as IOperationStatus;
                if (op.CanBePaused)
                {
                    op.Pause();
                }

                CheckPaused();
                UpdateCommands();
            }
        }

        /// <summary>
        /// CancelAll command handler
        /// </summary>
        /// <param name="param">Unused</param>
        private void OnCancelAllCommand(object param)
        {
            // Cancels every picture operation at the loader before the per-item cancels. The
            // per-item loop still runs so each status can mark its own cancellation.
            LFWrapper.NGLoader.CancelAllPictureOperations();
            foreach (IOperationStatus op in _appInstance.OperationStatusCollection.OperationStatuses)
            {
                if (op.CanBeCanceled)
                {
                    op.Cancel();
                }
            }

            // Cleared without rescanning. An operation that could not be canceled may still be
            // paused, and it will not be shown until the next CheckPaused.
            this.HasPaused = false;
            UpdateCommands();
        }

        /// <summary>
        /// Determines whether or not CancelAll can execute
        /// </summary>
        /// <param name="param">Unused</param>
        /// <returns>true if CancelAll can execute</returns>
        private bool CanCancelAllCommand(object param)
        {
            // Enabled only when every operation can be canceled. An empty or unavailable
            // collection leaves it enabled.
            bool canCancelAll = true;

            if ((_appInstance != null) &&
                (_appInstance.OperationStatusCollection != null) &&
                (_appInstance.OperationStatusCollection.OperationStatuses != null))
            {
                foreach (IOperationStatus op in _appInstance.OperationStatusCollection.OperationStatuses)
                {
                    if (op.CanBeCanceled == false)
                    {
                        canCancelAll = false;
                        break;
                    }
                }
            }

            return canCancelAll;
        }

        /// <summary>
        /// Cancels all items in SelectedOps, those items that can't be canceled
        /// should be disabled anyway so we don't need to call CanExecute
        /// </summary>
        /// <param name="param">Unused</param>
        private void OnCancelSelectedCommand(object param)
        {
            // Operations that cannot be canceled are skipped here too, so a mixed selection
            // cancels only the items that allow it.
            foreach (IOperationStatus op in this.SelectedOps)
            {
                if (op.CanBeCanceled)
                {
                    op.Cancel();
                }
            }

            CheckPaused();
            UpdateCommands();
        }

        /// <summary>
        /// Determines whether or not CancelSelected can execute
        /// </summary>
        /// <param name="param">Unused</param>
        /// <returns>true if CancelSelected can execute</returns>
        private bool CanCancelSelectedCommand(object param)
        {
            // Unlike CancelAll, this is enabled when at least one selected item can be canceled.
            // An empty selection disables it.
            bool canCancelSelected = false;
            foreach (IOperationStatus op in this.SelectedOps)
            {
                // if at least one item is cancellable then return true

                if (op.CanBeCanceled)
                {
                    canCancelSelected = true;
                    break;
                }
            }

            return (canCancelSelected);
        }


        /// <summary>
        /// PauseAll command handler
        /// </summary>
        /// <param name="param">Unused</param>
        private void OnPauseAllCommand(object param)
        {
            foreach (IOperationStatus op in _appInstance.OperationStatusCollection.OperationStatuses)
            {
                if (op.CanBePaused)
                {
                    op.Pause();
                }
            }

            CheckPaused();
            UpdateCommands();
        }

        /// <summary>
        /// Determines if PauseAll can execute
        /// </summary>
        /// <param name="param">Unused</param>
        /// <returns>true if PauseAll can execute</returns>
        private bool CanPauseAllCommand(object param)
        {
            // Same rule as CanCancelAll: a single operation that cannot be paused disables it, and
            // an empty collection enables it.
            bool canPauseAll = true;

            if ((_appInstance != null) &&
                (_appInstance.OperationStatusCollection != null) &&
                (_appInstance.OperationStatusCollection.OperationStatuses != null))
            {
                foreach (IOperationStatus op in _appInstance.OperationStatusCollection.OperationStatuses)
                {
                    if (op.CanBePaused == false)
                    {
                        canPauseAll = false;
                        break;
                    }
                }
            }

            return (canPauseAll);
        }

        /// <summary>
        /// PauseSelected command handler
        /// </summary>
        /// <param name="param">Unused</param>
        private void OnPauseSelectedCommand(object param)
        {
            foreach (IOperationStatus op in this.SelectedOps)
            {
                if (op.CanBePaused)
                {
                    op.Pause();
                }
            }

            CheckPaused();
            UpdateCommands();
        }

        /// <summary>
        /// Determines if PauseSelected can execute
        /// </summary>
        /// <param name="param">Unused</param>
        /// <returns>true if PauseSelected can execute</returns>
        private bool CanPauseSelectedCommand(object param)
        {
            // Enabled when any selected item can be paused. An empty selection gives false.
            bool pausable = false;
            foreach (IOperationStatus op in this.SelectedOps)
            {
                if (op.CanBePaused)
                {
                    pausable = true;
                    break;
                }
            }

            return (pausable);
        }

        /// <summary>
        /// ResumeAll command handler
        /// </summary>
        /// <param name="param">Unused</param>
        private void OnResumeAllCommand(object param)
        {
            foreach (IOperationStatus op in _appInstance.OperationStatusCollection.OperationStatuses)
            {
                op.Resume();
            }

            // Set directly because every operation has been asked to resume, so no scan is made.
            this.HasPaused = false;
            UpdateCommands();
        }

        /// <summary>
        /// ResumeSelected command handler
        /// </summary>
        /// <param name="param">Unused</param>
        private void OnResumeSelectedCommand(object param)
        {
            foreach (IOperationStatus op in this.SelectedOps)
            {
                op.Resume();
            }

            CheckPaused();
            UpdateCommands();
        }

        /// <summary>
        /// UpdateSelection command handler. Its possible to iterate through the observable collection
        /// but its not clear that utilezes that interface well so this command gets triggered every time
        /// that the selection changes and properyl updates the internal OblservableCollection that is 
        /// bound to the XAML
        /// </summary>
        /// <param name="param">Unused</param>
        private void OnUpdateSelectionCommand(object selections)
        {
            if (selections != null)
            {
                // Each element is cast to IOperationStatus in the loop, so a selection holding any
                // other type throws. A non-enumerable argument makes the collection null and the
                // loop throws.
                IEnumerable<object> collection = selections as IEnumerable<object>;
                // A new collection replaces the old one rather than being edited in place, so the
                // setter's reference check always raises SelectedOps.
                ObservableCollection<IOperationStatus> privateSelections = new ObservableCollection<IOperationStatus>();

                foreach (IOperationStatus op in collection)
                {
                    privateSelections.Add(op);
                }

                this.SelectedOps = privateSelections;

                // The selected-item commands read SelectedOps, so they are re-evaluated once the
                // new selection is stored.
                UpdateCommands();
            }
        }
    }
}
