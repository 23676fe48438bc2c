/*
 * Backs the settings dialog and runs a user-started firmware check across the app model's cameras.
 * OnCheckCameraCommand asks each device for a check, subscribes one shared handler to every
 * operation not yet Done, and keeps operation–camera pairs in _checkOps. As an operation's State
 * turns Done, op_PropertyChanged unsubscribes, drops its pair and queues an alert on the
 * application dispatcher saying either that an update is available, offering update and skip
 * events, or that the camera is current. GetCheckStatus runs after the start and after each
 * completion; once the list is empty it clears CheckingUpdates and the app model's
 * UserCheckingForUpdates, and it re-evaluates whether the check command is enabled.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Alsarel.Resources.Common.Properties;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Models;
using LFWrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
	using Resources = Alsarel.Resources.Common.Properties.Resources;

	public class SettingsViewModel : ViewModelBase, ISettingsViewModel
	{
		private IUnityContainer _container;
		private IAppModel _appModel;
		/// <summary>
		/// Pending checks, each paired with its camera so the completion handler can name the
		/// camera and test FirmwareUpdateAvailable.
		/// </summary>
		private List<Tuple<IOperationStatus, IUsbCamera>> _checkOps;
		private bool _checkingUpdates;
		/// <summary>
		/// One handler instance, reused for every subscription and unsubscription on the
		/// operations.
		/// </summary>
		private PropertyChangedEventHandler _opStateChangedHandler;

		public ISettingsView View { get; set; }

		object ISettingsViewModel.MyContext
		{
			get { return this.MyContext; }
			set { this.MyContext = value; }
		}


		public AppCommand<object> CloseCommand { get; set; }

		public AppCommand<object> CheckDesktopCommand { get; set; }

		public AppCommand<object> CheckCameraCommand { get; set; }

		public IAppModel CurrentApp
		{
			get { return _appModel; }
			set
			{
				if(_appModel != value)
				{
					_appModel = value;
					OnPropertyChanged("CurrentApp");
				}
			}
		}

		
		public bool CheckingUpdates
		{
			get { return _checkingUpdates; }
			set
			{
				if (_checkingUpdates != value)
				{
					_checkingUpdates = value;
					OnPropertyChanged("CheckingUpdates");
				}
			}
		}
		

		public SettingsViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, ISettingsView view, IAppModel appModel)
			: base(eventAggr, regMgr)
		{
			_container = container;
			CurrentApp = appModel;
			this.View = view;
			this.View.ViewModel = this;

			CloseCommand = new AppCommand<object>(this.OnCloseCommand);
			CheckDesktopCommand = new AppCommand<object>(this.OnCheckDesktopCommand);
			// The camera check is disabled while a check runs, so a second round cannot replace
			// _checkOps while operations are still outstanding.
			CheckCameraCommand = new AppCommand<object>(this.OnCheckCameraCommand, this.CanCheckCameraCommand);

			_opStateChangedHandler = new PropertyChangedEventHandler(op_PropertyChanged);
		}


		public void ChangeSettings()
		{
			this.View.ShowView(this.MyContext);
		}

		private void OnCheckDesktopCommand(object param)
		{
			NGSoftwareUpdater.RunUpdateWizard();
		}

		private void OnCheckCameraCommand(object param)
		{
			// With no device collection nothing happens, and neither flag is changed.
			if (_appModel.Devices != null)
			{
				// update
				_appModel.UserCheckingForUpdates = true;
				CheckingUpdates = true;
				// Each run starts a fresh list.
				_checkOps = new List<Tuple<IOperationStatus, IUsbCamera>>();
				foreach (IUsbCamera device in _appModel.Devices)
				{
					IOperationStatus status = device.CheckForFirmwareUpdate();

					// OS might already have had the Pending state, so don’t track the operation if it’s already gone Done
					if (status.State != NGOperationState.Done)
					{
						status.PropertyChanged += _opStateChangedHandler;
						_checkOps.Add(new Tuple<IOperationStatus,IUsbCamera>(status, device));
					}
				}
				// in case there numbor of ops is 0 -- handle it straight away
				this.GetCheckStatus();
			}
		}

		private bool CanCheckCameraCommand(object param)
		{
			return !CheckingUpdates;
		}

		private void OnCloseCommand(object param)
		{
			this.CloseView();
		}

		/// <summary>
		/// Example: two cameras, one already Done at start, leaves one tracked operation, so
		/// CheckingUpdates stays true; when the other finishes, the count is zero, both flags clear
		/// and the command is enabled again.
		/// </summary>
		private void GetCheckStatus()
		{
			CheckingUpdates = _checkOps != null && _checkOps.Count > 0;
			if (!CheckingUpdates)
            {
                // Update is done
                _appModel.UserCheckingForUpdates = false;
            }
			// Needed so the bound button re-reads CanCheckCameraCommand after CheckingUpdates
			// changes.
			CheckCameraCommand.RaiseCanExecuteChanged();
		}

		
		

		private void CloseView()
		{
			this.View.CloseView();
		}

		private void op_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only State changes matter, and the property name is compared ignoring case.
			if(e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase))
			{
				IOperationStatus op = sender as IOperationStatus;
				if(op != null)
				{
					if(op.State == NGOperationState.Done)
					{
						// Unsubscribing stops later changes on a finished operation from
						// re-entering this handler.
						op.PropertyChanged -= _opStateChangedHandler;
						// If the operation is not in _checkOps, no alert is shown, but
						// GetCheckStatus still runs.
						Tuple<IOperationStatus, IUsbCamera> opDevice = LookupOp(op);
						if(opDevice != null)
						{
							this._checkOps.Remove(opDevice);

							if(opDevice.Item2.FirmwareUpdateAvailable)
							{
								// The alert is built and shown through the application dispatcher
								// asynchronously, so this handler returns without waiting for it.
								System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action) (() =>
								{
									IAlertViewModel alertVM = this._container.Resolve<IAlertViewModel>();

									alertVM.MyContext = this;
									alertVM.AlertButtons = AlertButton.ActionCancel;
									alertVM.Caption = Resources.FirmwareUpdateAvailable;
									alertVM.Message = string.Format(Resources.FirmwareUpdateAvailableMessage, Utils.GetCameraName((IUsbCamera)opDevice.Item2));
									alertVM.ActionText = Resources.UpdateFirmwareCaption;
									// The action publishes UpdateCameraFirmwareEvent and the
									// alternate action publishes the skip event, each carrying the
									// camera and this dialog's MyContext; the alert's own
									// MyContext is this view model.
									alertVM.ActionToPublish = this.EventAggregator.GetEvent<UpdateCameraFirmwareEvent>();
									alertVM.ActionArgs = new AlsarelUIEventArgs() { Context = this.MyContext, Payload = (IUsbCamera)opDevice.Item2 };
									alertVM.AlternateActionText = Resources.UpdateFirmwareSkipCaption;
									alertVM.AlternateActionToPublish = this.EventAggregator.GetEvent<UpdateCameraFirmwareSkipEvent>();
									alertVM.AlternateActionArgs = new AlsarelUIEventArgs() { Context = this.MyContext, Payload = (IUsbCamera)opDevice.Item2 };


									alertVM.ShowAlert();
								}));
							}
							else
							{
								System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action) (() => 
								{
									IAlertViewModel avm = this._container.Resolve<IAlertViewModel>();
									avm.MyContext = this;

									avm.AlertButtons = AlertButton.Close;
									avm.Caption = Resources.UpdateFirmwareCaption;
									avm.Message = string.Format(Resources.FirmwareUpdateToDateMessage, Utils.GetCameraName(opDevice.Item2));
									avm.ShowAlert();
								}));
							}
						}
						this.GetCheckStatus();
					}
				}
			}
		}

		

		/// <summary>
		/// Linear search comparing references, so only the exact operation object returned by
		/// CheckForFirmwareUpdate matches; returns null when absent.
		/// </summary>
		private Tuple<IOperationStatus, IUsbCamera> LookupOp(IOperationStatus op)
		{
			foreach(Tuple<IOperationStatus, IUsbCamera> tup in this._checkOps)
			{
				if(tup.Item1 == op)
				{
					return tup;
				}
			}
			return null;
		}
	}
}
