/*
 * Drives a modal dialog for picking a library folder: SelectLibrary loads the offered library
 * paths, preselects a default one, then shows the view and returns what the view's ShowView
 * returns. A library can be chosen from the list or from a folder browser, and in both cases
 * SelectedLibrary keeps SelectedLibraryPath in step. The Select, Cancel and Browse commands all
 * finish through CloseView, which records SelectResult before asking the view to close, so
 * SelectResult and SelectedLibrary are set by the time the dialog ends.
 */
using NET = System.Net;
using Unity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Alsarel.Resources.Common.Properties;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Extension;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common;
using Alsarel.UI.Models;
using System.ComponentModel;
using Alsarel.UI.Common.Extension;
using System.IO;
using Alsarel.UI.Images.Provider.Common;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;


namespace Alsarel.UI.App.Module.Common.ViewModel
{
	using Resources = Alsarel.Resources.Common.Properties.Resources;

	public class SelectOldLibraryViewModel : ViewModelBase, ISelectOldLibraryViewModel
	{
		private string _selectedLibraryPath = string.Empty;

		private GlycerinLibraries _libraries;

		private GlycerinLibraryPath _selectedLibrary;

		private bool _isFTU;
		
		private IAppModel _appModel;

		public ISelectOldLibraryView View { get; set; }

		public AppCommand<object> BrowseCommand { get; set; }

		public AppCommand<object> CancelCommand { get; set; }

		public AppCommand<object> SelectCommand { get; set; }

		object ISelectOldLibraryViewModel.MyContext
		{
			get { return this.MyContext; }
			set { this.MyContext = value; }
		}
		

		/// <summary>
		/// Assigning a library also rewrites SelectedLibraryPath, or sets it to an empty string for
		/// null, so the path raises its change notification before SelectedLibrary does. Setting
		/// the path directly leaves SelectedLibrary untouched.
		/// </summary>
		public GlycerinLibraryPath SelectedLibrary
		{
			get { return this._selectedLibrary; }
			set
			{
				if(this._selectedLibrary != value)
				{
					this._selectedLibrary = value;

					if(value != null)
					{
						this.SelectedLibraryPath = value.Path;
					}
					else
					{
						this.SelectedLibraryPath = string.Empty;
					}


					this.OnPropertyChanged("SelectedLibrary");
				}
			}
		}

		public string SelectedLibraryPath
		{
			get { return this._selectedLibraryPath; }
			set
			{
				if(this._selectedLibraryPath != value)
				{
					this._selectedLibraryPath = value;

					this.OnPropertyChanged("SelectedLibraryPath");
				}
			}
		}

		

		public GlycerinLibraries Libraries
		{
			get { return this._libraries; }
			set
			{
				if(this._libraries != value)
				{
					this._libraries = value;
					this.OnPropertyChanged("Libraries");
				}
			}
		}


		/// <summary>
		/// True when the dialog ended through Select or a confirmed Browse, false when cancelled;
		/// only CloseView writes it.
		/// </summary>
		public bool SelectResult { get; set; }

		public bool IsFTU
		{
			get
			{
				return this._isFTU;
			}
			set 
			{
				if(this._isFTU != value)
				{
					this._isFTU = value;
					this.OnPropertyChanged("IsFTU");
				}
			}
		}


		public SelectOldLibraryViewModel(IEventAggregator eventAggr, IRegionManager regMgr, ISelectOldLibraryView view, IAppModel appModel)
			: base(eventAggr, regMgr)
		{
			this.View = view;
			this.View.ViewModel = this;

			_appModel = appModel;

			this.CancelCommand = new AppCommand<object>(this.OnCancelCommand);
			// Select stays disabled until some library is selected, as decided by
			// CanSelectCommand.
			this.SelectCommand = new AppCommand<object>(this.OnSelectCommand, this.CanSelectCommand);
			this.BrowseCommand = new AppCommand<object>(this.OnBrowseCommand);
		}

		public bool SelectLibrary(GlycerinLibraries libs, bool isFTU)
		{
			this.IsFTU = isFTU;

			this.Libraries = libs;

			// Clearing first stops a reused instance from carrying over an earlier choice; if no
			// path is marked default, the dialog opens with nothing selected and Select disabled.
			this.SelectedLibrary = null;

			if(libs != null && libs.Paths != null && libs.Paths.Count > 0)
			{
				// The loop does not stop at the first match, so with paths A and B both marked
				// default, B ends up selected.
				foreach(GlycerinLibraryPath lib in libs.Paths)
				{
					if(lib.IsDefault)
					{
						this.SelectedLibrary = lib;
					}
				}

				
			}

			// The returned value comes from the view, not from SelectResult.
			return this.View.ShowView(this.MyContext);
		}


		private void OnBrowseCommand(object arg)
		{
			FolderBrowserDialog folderDialog = new FolderBrowserDialog();
			folderDialog.SelectedPath = _appModel.LastImportFolder;
			folderDialog.Description = Resources.MigrateDirectory;
			// The view's window owns the folder dialog, so the dialog stays in front of it.
			DialogResult result = folderDialog.ShowDialog((View as Window).AsWin32Window());

			if(result == DialogResult.OK)
			{
				// The folder is remembered for the next Browse. The new path object is not added
				// to Libraries, and choosing a folder closes the dialog at once with a positive
				// result.
				_appModel.LastImportFolder = folderDialog.SelectedPath;
				SelectedLibrary = new GlycerinLibraryPath(){ Path = folderDialog.SelectedPath};
				CloseView(true);
			}
		}

		private void OnCancelCommand(object arg)
		{
			this.CloseView(false);
		}

		private void OnSelectCommand(object arg)
		{
			this.CloseView(true);
		}

		private bool CanSelectCommand(object arg)
		{
			return this.SelectedLibrary != null;
		}

		private void CloseView(bool result)
		{
			this.SelectResult = result;
			this.View.CloseView();
		}
	}
}
