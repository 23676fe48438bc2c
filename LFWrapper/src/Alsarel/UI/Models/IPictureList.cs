/*
 * A sortable, filtered list of pictures with a date span, count, and an observable picture
 * collection. FilterBy and FilterByPictureSha1 each return an IPictureList.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

namespace Alsarel.UI.Models {
    public interface IPictureList : INotifyPropertyChanged {
        string Id { get; }
        /// <summary>
        /// SortOrder is settable but Filter is read-only, so a different filter goes through
        /// FilterBy.
        /// </summary>
        NGPictureListSortOrder SortOrder { get; set; }
        DateTime StartDate { get; }
        DateTime EndDate { get; }
        int PictureCount { get; }
        NGPictureListFilter Filter { get; }
        bool ShowRejectedPictures { get; }
        LFWrapper.IObservableNativeCollection<IPicture> Pictures { get; }
        IEnumerator<IPicture> GetPicturesEnumerator();
        IPicture GetPicture(int index);
        bool ContainsPicture(IPicture item);
        bool RemovePicture(IPicture item);
        
        IPictureList FilterBy(NGPictureListFilter filter);
        /// <summary>
        /// Takes a destination library rather than a filter value.
        /// </summary>
        IPictureList FilterByPictureSha1(ILibrary destinationLibrary);
    }
}
