namespace Alsarel.UI.Models
{
    public class NGVersionIDMetadata
    {
        /// <summary>
        /// No state is held; every instance is empty.
        /// </summary>
        public NGVersionIDMetadata()
        {
        }
    }
}
