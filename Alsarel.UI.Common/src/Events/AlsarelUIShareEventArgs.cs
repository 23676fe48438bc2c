/*
 * Event arguments that add a share method to the common UI arguments.
 */
namespace Alsarel.UI.Common.Events
{
    public class AlsarelUIShareEventArgs : AlsarelUIEventArgs
    {
        public ShareType ShareMethod { get; set; }
    }
}
