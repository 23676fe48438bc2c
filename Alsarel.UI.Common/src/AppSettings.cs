/*
 * Exposes a single user-scoped string setting, ImagesLocation, read and written through the
 * ApplicationSettingsBase indexer keyed by the property name.
 */
using System.Configuration;

namespace Alsarel.UI.Common
{
    public class AppSettings : ApplicationSettingsBase
    {
        [UserScopedSetting]
        public string ImagesLocation
        {
            get
            {
                return (string)this["ImagesLocation"];
            }
            set
            {
                this["ImagesLocation"] = value;
            }
        }
    }
}
