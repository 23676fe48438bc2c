/*
 * Exposes three read-write boolean switches for automatic processing, firmware update checks and
 * fixups on upload.
 */
namespace Alsarel.UI {
    public interface INitroCoreConfig {
        bool AutoProcessEnabled { get; set; }
        bool AutoCheckForFirmwareUpdatesEnabled { get; set; }
        bool FixupBadLfpsOnUploadEnabled { get; set; }
    }
}
