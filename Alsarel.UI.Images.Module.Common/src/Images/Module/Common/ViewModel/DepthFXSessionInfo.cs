/*
 * Keeps one DepthFX session per picture, so repeated loads of the same picture return the same
 * session and its undo history.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public class DepthFXSessionInfo : IDepthFXSessionInfo
    {
        private Dictionary<IPicture, IDepthFXSession> _sessions = new Dictionary<IPicture, IDepthFXSession>();
        private Dictionary<IPicture, ObservableStack<IDfxCommand>> _undoStacks = new Dictionary<IPicture, ObservableStack<IDfxCommand>>();
        private Dictionary<IPicture, ObservableStack<IDfxCommand>> _redoStacks = new Dictionary<IPicture, ObservableStack<IDfxCommand>>();
        private Dictionary<IPicture, ObservableCollection<FilterContainer>> _filterContainers = new Dictionary<IPicture, ObservableCollection<FilterContainer>>();

        public bool IsLoaded(IPicture picture)
        {
            return _sessions.ContainsKey(picture);
        }

        public IDepthFXSession LoadSession(IPicture picture, IEventAggregator eventAggr)
        {
            // Returns null for a null picture, since the session constructor needs the picture's
            // view parameters.
            if (picture == null)
                return null;

            if (!IsLoaded(picture))
            {
                // The session is created only on first load, so the event aggregator passed on
                // later calls is ignored.
                _sessions[picture] = new DepthFXSession(picture, eventAggr);
            }

            return _sessions[picture];
        }
    }
}
