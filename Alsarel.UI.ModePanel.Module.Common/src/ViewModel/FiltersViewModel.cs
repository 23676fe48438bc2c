/*
 * Keeps the fixed list of picture filters for the mode panel, works out which filter matches the
 * current picture selection, and publishes an apply request when a filter is chosen. The
 * constructor fills the list, attaches itself to the view and subscribes to selected-picture
 * changes on the UI thread. SetContext and the selection event both pass the selected pictures
 * through SetSelectedFilter and GetCanSetFilter, so CurrentFilter and CanSetFilter are recomputed
 * together from the same list. SelectFilterCommand acts on whatever CurrentFilter holds, and the
 * event it publishes carries MyContext and that filter's PostFilterName.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public class FiltersViewModel : ViewModelBase, IFiltersViewModel
    {
        #region Properties
        public IFiltersView View { get; set; }

        /// <summary>
        /// Init fills this collection once; assigning a new collection raises a change
        /// notification, but Init's entries are not added to it.
        /// </summary>
        ObservableCollection<IPictureFilter> _filters = new ObservableCollection<IPictureFilter>();
        public ObservableCollection<IPictureFilter> Filters { get => _filters; 
            set
            {
                if (_filters != value)
                {
                    _filters = value;
                    OnPropertyChanged(nameof(Filters));
                }
            }
        }

        /// <summary>
        /// Typed as object so the view can assign its selection directly; SetSelectedFilter sets it
        /// to null or to an entry of Filters, and OnSelectFilterCommand ignores any value that is
        /// not an IPictureFilter.
        /// </summary>
        private object _currentFilter;
        public object CurrentFilter
        {
            get => _currentFilter;
            set
            {
                if(_currentFilter != value)
                {
                    _currentFilter = value;
                    OnPropertyChanged(nameof(CurrentFilter));
                }
            }
        }

        private bool _canSetFilter;
        /// <summary>
        /// True when at least one selected picture is not read-only; recomputed on every context
        /// change and every selection event.
        /// </summary>
        public bool CanSetFilter
        {
            get => _canSetFilter;
            set
            {
                if (_canSetFilter != value)
                {
                    _canSetFilter = value;
                    OnPropertyChanged(nameof(CanSetFilter));
                }
            }
        }

        #endregion properties
        #region Commands
        public AppCommand<object> SelectFilterCommand { get; set; }
        #endregion

        #region ctor
        public FiltersViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IFiltersView view)
            : base(eventAggr, regMgr)
        {
            // Init runs before the view gets its ViewModel, so the view sees the complete filter
            // list from the start.
            Init();
            View = view;
            View.ViewModel = this;

            SelectFilterCommand = new AppCommand<object>(OnSelectFilterCommand);

            // Passing false for keepSubscriberReferenceAlive makes Prism hold only a weak
            // reference, so this subscription does not keep the view model alive.
            EventAggregator.GetEvent<SelectedPicsChangedEvent>().Subscribe(OnSelectedPicsChangedEvent, ThreadOption.UIThread, false);
        }
        #endregion ctor

        #region "public Methods"
        public void SetContext(object newContext)
        {
            // The new context is expected to be an IShellViewModel; its current SelectedPics set
            // the filter and enable state at once instead of waiting for the next selection event.
            MyContext = newContext;
            SetSelectedFilter((MyContext as IShellViewModel).SelectedPics);
            CanSetFilter = GetCanSetFilter((MyContext as IShellViewModel).SelectedPics);
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// The Normal entry has an empty PostFilterName, so pictures whose PostFilterName is empty
        /// match it in SetSelectedFilter; entries sit in Filters in the order they are added here.
        /// </summary>
        private void Init()
        {
            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_Normal,
                PostFilterName = "", ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/Normal_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_8Track,
                PostFilterName = "8-Track", ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_Blur,
                PostFilterName = "Blur+",
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/blur+_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_Carnival,
                PostFilterName = "Carnival",
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/carnival_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_Crayon,
                PostFilterName = "Crayon",
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/crayon_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_FilmNoir,
                PostFilterName = "Film Noir",
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/filmnoir_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_Glass,
                PostFilterName = "Glass",
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/glass_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_LineArt,
                PostFilterName = "Line Art",
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/line_art_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_Mosaic,
                PostFilterName = "Mosaic",
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/mosaic_80x960.png"
            });

            Filters.Add(new PictureFilter()
            {
                Name = Alsarel.Resources.Common.Properties.Resources.Filter_Pop,
                PostFilterName = "Pop", ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/pop_80x960.png"
            });
        }

        private void OnSelectedPicsChangedEvent(AlsarelUIEventArgs eventArgs)
        {
            // Selection events for other contexts are ignored, as decided by IsValidContext.
            if (IsValidContext(eventArgs.Context))
            {
                // A payload that is not an IList<IPicture> becomes null, which clears
                // CurrentFilter and sets CanSetFilter to false.
                var selectedPics = eventArgs.Payload as IList<IPicture> ;
                SetSelectedFilter(selectedPics);
                CanSetFilter = GetCanSetFilter(selectedPics);
            }
        }

        /// <summary>
        /// Stops at the first writable picture: with three pictures where only the second is not
        /// read-only, the loop breaks on the second and returns true; a null or empty list returns
        /// false.
        /// </summary>
        private bool GetCanSetFilter(IList<IPicture> selectedPics)
        {
            var canSet = false;

            if(selectedPics != null && selectedPics.Count > 0)
            {
                foreach (var pic in selectedPics)
                {
                    if (!pic.IsReadOnly)
                    {
                        canSet = true;
                        break;
                    }
                }
            }

            return canSet;
        }

        /// <summary>
        /// A filter is chosen only when every selected picture has the same PostFilterName; a null
        /// list, an empty list or mixed names give null.
        /// </summary>
        private void SetSelectedFilter(IList<IPicture> selectedPics)
        {
            if (selectedPics != null)
            {
                if(selectedPics.Count == 0)
                {
                    CurrentFilter = null;
                    return;
                }

                // Distinct uses ordinal string equality, so names that differ only in case count
                // as different: "Pop" and "pop" give two names and CurrentFilter becomes null,
                // even though the lookup below ignores case.
                var fNameList = selectedPics.Select(f => f.PostFilterName).Distinct().ToList();

                if (fNameList.Count() != 1)
                {
                    CurrentFilter = null;
                    return;
                }

                var fName = fNameList.ElementAt(0);
                // Case-insensitive match: if every selected picture has "mosaic", the single name
                // matches the "Mosaic" entry, which becomes CurrentFilter.
                var fList = Filters.Where(fil =>
                                            fil.PostFilterName.Equals(fName, System.StringComparison.InvariantCultureIgnoreCase)
                                          ).ToList();

                // When no entry matches the shared name, CurrentFilter keeps its previous value
                // instead of being set to null.
                if ( fList.Count > 0)
                {
                    CurrentFilter = fList.ElementAt(0);
                }
            }
            else
            {
                CurrentFilter = null;
            }
        }

        private void OnSelectFilterCommand(object arg)
        {
            // The filter applied comes from CurrentFilter, so the view's selection must reach
            // CurrentFilter before the command runs.
            if (_currentFilter != null && _currentFilter is IPictureFilter)
            {
                EventAggregator.GetEvent<ApplyFilterEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = (_currentFilter as IPictureFilter).PostFilterName});
            }
        }
        #endregion Private Methods

        #region Explicit Interface methods

        /// <summary>
        /// Explicit implementation that forwards the interface's MyContext to the base class
        /// property.
        /// </summary>
        object IFiltersViewModel.MyContext
        {
            get { return MyContext; }
            set { MyContext = value; }
        }
        #endregion
    }
}
