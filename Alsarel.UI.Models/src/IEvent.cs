/*
 * Describes an event by name, thumbnail name and size, picture count, observable pictures, date
 * range and a visibility flag; unlike IDevice, its Id is a settable long.
 */
using System;
using System.Collections.ObjectModel;

namespace Alsarel.UI.Models
{
    public interface IEvent
    {
        long Id { get; set; }
        string Name { get; set; }
        string ThumbName { get; set; }
        long PictureCount { get; set; }
        ObservableCollection<IPicture> Pictures { get; set; }
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        bool IsVisible { get; set; }
        /// <summary>
        /// Thumbnail width and height are whole numbers, held apart from ThumbName.
        /// </summary>
        int ThumbWidth { get; set; }
        int ThumbHeight { get; set; }
    }
}
