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

        /// <summary>
        /// The highest NGVersionID; the members are not listed in order, so the last one is not it.
        /// </summary>
        public static int LatestVersion()
        {
            int latest = 0;
            foreach (int version in System.Enum.GetValues(typeof(NGVersionID)))
            {
                if (version > latest)
                {
                    latest = version;
                }
            }
            return latest;
        }
    }
}
