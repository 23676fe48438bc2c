/*
 * Describes one playlist entry: a read-only Id, a settable animation, and a transition type with
 * its duration, with changes reported through INotifyPropertyChanged.
 */
using System;
using System.ComponentModel;

namespace Alsarel.UI.Models
{
    public interface IPlaylistItem : INotifyPropertyChanged
    {
        String Id
        {
            get;
        }

        IAnimation Animation
        {
            get;
            set;
        }

        NGPlaylistItemTransition Transition
        {
            get;
            set;
        }

        float TransitionDuration
        {
            get;
            set;
        }
    }
}
