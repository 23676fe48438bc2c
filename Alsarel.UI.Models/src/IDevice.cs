/*
 * Describes a device by read-only Id, name, picture count, start and end dates, and an observable
 * list of its pictures.
 */
using System;
using System.Collections.ObjectModel;

namespace Alsarel.UI.Models
{
    public interface IDevice
    {
        int Id { get; }
        string Name {get;set;}
        long PictureCount {get;set;}
        DateTime StartDate {get;set;}
        DateTime EndDate {get;set;}
        ObservableCollection<IPicture> Pictures {get;set;}
    }
}
