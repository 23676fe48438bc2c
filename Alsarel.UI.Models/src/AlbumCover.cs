/*
 * Picks the cover pictures and capture-date span for an album and keeps them current as its
 * picture list changes. Setting CurrentAlbum loads the album's pictures with originals first.
 * Setting CurrentPictures moves the CollectionChanged subscription to the new list, recomputes
 * StartDate and EndDate, and shows the first picture or a NullPicture. Later list changes go
 * through _currentPictures_CollectionChanged, which replaces a removed cover picture, fills an
 * empty cover on add, and recomputes the dates after every kind of change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Interfaces;
using LFWrapper;

namespace Alsarel.UI.Models
{
    public class AlbumCover : ModelBase, IAlbumCover
    {
        private IAlbum _currentAlbum;
        /// <summary>
        /// The list whose CollectionChanged this object listens to. The setter unsubscribes from
        /// the previous list before replacing it, so a dropped list no longer drives updates here.
        /// </summary>
        private IObservableNativeCollection<IPicture> _currentPictures;
        private IPicture _currentPicture;
        private IPicture _nextPicture;
        /// <summary>
        /// Both dates start at construction time and go back to the current time whenever the list
        /// is empty.
        /// </summary>
        private DateTime _startDate = DateTime.Now;
        private DateTime _endDate = DateTime.Now;

        public IAlbum CurrentAlbum
        {
            get { return _currentAlbum; }
            set
            {
                if (!ReferenceEquals(_currentAlbum, value))
                {
                    _currentAlbum = value;
                    OnPropertyChanged("CurrentAlbum");
                    if (null == _currentAlbum)
                    {
                        CurrentPictures = null;
                    }
                    else
                    {
                        // A null album clears the list. Otherwise the filtered list replaces it,
                        // which in turn picks the cover and the dates.
                        CurrentPictures = _currentAlbum.FilterBy(NGPictureListFilter.NGPictureListFilterOriginalsFirst).Pictures;
                    }
                }
            }
        }


        public IObservableNativeCollection<IPicture> CurrentPictures
        {
            get { return _currentPictures; }
            set
            {
                if (!ReferenceEquals(_currentPictures, value))
                {
                    if (null != _currentPictures)
                    {
                        _currentPictures.CollectionChanged -= this._currentPictures_CollectionChanged;
                    }
                    _currentPictures = value;
                    // Setting null only unsubscribes: CurrentPicture, NextPicture and the dates
                    // keep their previous values. An empty list sets the cover to a NullPicture
                    // rather than null, so the add handler can later recognise an unfilled cover.
                    if (null != _currentPictures)
                    {
                        _currentPictures.CollectionChanged += this._currentPictures_CollectionChanged;
                        UpdateDateRange();
                        if (_currentPictures.Count > 0)
                        {
                            CurrentPicture = _currentPictures.GetItemAtIndex(0);
                        }
                        else
                        {
                            CurrentPicture = new NullPicture();
                        }
                    }
                    OnPropertyChanged("CurrentPictures");
                }
            }
        }

        public IPicture CurrentPicture
        {
            get { return _currentPicture; }
            set
            {
                if (!ReferenceEquals(_currentPicture, value))
                {
                    _currentPicture = value;
                    OnPropertyChanged("CurrentPicture");
                }
            }
        }

        /// <summary>
        /// Secondary cover. This class never chooses it from the list; it only resets it to a
        /// NullPicture when the picture it holds is removed.
        /// </summary>
        public IPicture NextPicture
        {
            get { return _nextPicture; }
            set
            {
                if (!ReferenceEquals(_nextPicture, value))
                {
                    _nextPicture = value;
                    OnPropertyChanged("NextPicture");
                }
            }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    OnPropertyChanged("StartDate");
                }
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        private void UpdateDateRange()
        {
            // Select all capture dates and find lowest and highest values.
            if (null != _currentPictures && _currentPictures.Count > 0)
            {
                // The query is deferred, so Min and Max each enumerate the list. Example: pictures
                // captured on days 5, 2 and 9 give StartDate day 2 and EndDate day 9.
                IEnumerable<DateTime> dates = from p in _currentPictures
                           select p.CaptureDate;
                StartDate = dates.Min<DateTime>();
                EndDate = dates.Max<DateTime>();
            }
            else
            {
                StartDate = DateTime.Now;
                EndDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Replace, Move and Reset actions change no cover here; for them, only the date range is
        /// refreshed.
        /// </summary>
        private void _currentPictures_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (NotifyCollectionChangedAction.Remove == e.Action)
            {
                // Check for removal of main cover picture.
                if (e.OldItems.Contains(_currentPicture))
                {
                    if (_currentPictures.Count > 0)
                    {
                        // Removal of the cover falls back to whatever is now first in the list,
                        // not to a neighbour of the removed picture.
                        CurrentPicture = _currentPictures.GetItemAtIndex(0);
                    }
                    else
                    {
                        CurrentPicture = new NullPicture();
                    }
                }

                // Check for removal of secondary cover image.
                if ((null != _nextPicture) && e.OldItems.Contains(_nextPicture))
                {
                    NextPicture = new NullPicture();
                }
            }
            else if (NotifyCollectionChangedAction.Add == e.Action)
            {
                // If the main cover picture is not currently set, set it to the first value.
                if ((null == _currentPicture) || (_currentPicture is NullPicture && _currentPictures.Count > 0))
                {
                    // Uses the item at index 0 rather than the added item, so a picture appended
                    // at the end still leaves the list's first picture as the cover.
                    CurrentPicture = _currentPictures.GetItemAtIndex(0);
                }
            }
            UpdateDateRange();
        }
    }
}
