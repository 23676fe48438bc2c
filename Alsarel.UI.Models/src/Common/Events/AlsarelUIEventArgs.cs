/*
 * Payload classes for the Prism events: a base type with untyped Context and Payload objects, and
 * derived classes adding typed fields. Since most events are declared over the base type, a
 * publisher may send a derived instance, and a subscriber needs a type test to reach the added
 * fields.
 */
namespace Alsarel.UI.Common.Events
{
    using System;
    using Alsarel.UI.Models;
    using System.ComponentModel;

    public class AlsarelUIEventArgs
    {
        /// <summary>
        /// Both properties are Object and null until set; what they hold is up to each publisher.
        /// </summary>
        public Object Context { get; set; }
        public Object Payload { get; set; }
    }

    public class AlsarelUIPictureEventArgs : AlsarelUIEventArgs
    {
        public IPicture Picture { get; set; }
    }

    public class AlsarelUINewAlbumEventArgs : AlsarelUIEventArgs
    {
        public Boolean ShouldEditName { get; set; }
    }

    public class AlsarelUISortEventArgs : AlsarelUIEventArgs
    {
        public String SortField { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public class AlsarelUIWhiteBalanceEventArgs : AlsarelUIEventArgs
    {
        public NGWhiteBalanceMode WBMode { get; set; }
        /// <summary>
        /// Temperature and Tint are plain ints with no range check here.
        /// </summary>
        public int Temperature { get; set; }
        public int Tint { get; set; }
    }

    public class AlsarelUIDepthPickerEventArgs : AlsarelUIEventArgs {
        public PickerMode DepthMode { get; set; }
        public float PickerDepth { get; set; }
        public PictureMode PictureMode { get; set; }
    }   
}
