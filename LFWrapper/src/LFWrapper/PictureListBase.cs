/*
 * Adds list metadata and a pictures collection to NativeModelBase; the collection is stored and
 * registered by RegisterPicturesCollection.
 */
using System;
using System.Runtime.InteropServices;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public abstract partial class PictureListBase : NativeModelBase, IPictureList
    {
        /// <summary>
        /// Assigned in RegisterPicturesCollection; Pictures returns it as stored and never creates
        /// one.
        /// </summary>
        IObservableNativeCollection<IPicture> m_pictures;
        public virtual string Id
        {
            get;
        }
        public virtual NGPictureListSortOrder SortOrder
        {
            // SortOrder is the one property here with a setter, and setting it raises no change
            // notification.
            get;
            set;
        }
        public virtual DateTime StartDate
        {
            get;
        }
        public virtual DateTime EndDate
        {
            get;
        }
        public virtual int PictureCount
        {
            get;
        }
        public virtual NGPictureListFilter Filter
        {
            get;
        }
        public virtual bool ShowRejectedPictures
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        public virtual IObservableNativeCollection<IPicture> Pictures
        {
            get
            {
                return this.m_pictures;
            }
        }
        protected void RegisterPicturesCollection(IObservableNativeCollection<IPicture> pictures)
        {
            this.m_pictures = pictures;
            // Registered under "Pictures" in NativeModelBase's dictionary; calling again replaces
            // both this field and that entry.
            base.RegisterObservableCollection("Pictures", pictures);
        }
    }
}
