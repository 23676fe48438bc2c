using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
  /// <summary>
  /// Defines a UI event that passes AlsarelUIEventArgs
  /// </summary>
  public class ToggleSoloEvent
      : CompositePresentationEvent<AlsarelUIEventArgs>
  {
  }
}
