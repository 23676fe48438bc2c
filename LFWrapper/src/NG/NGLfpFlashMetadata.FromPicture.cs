namespace NG
{
    using System;
    using LFWrapper;

    unsafe public partial class NGLfpFlashMetadata
    {
        public Mode mode
        {
            get
            {
                return (Mode)this.m->mode;
            }
        }

        NGLfpFlashMetadata()
        {
            this.m = (NGLfpFlashMetadataPrivate*)NativeEntryPoints.@new((ulong)sizeof(NGLfpFlashMetadataPrivate));
        }

        ~NGLfpFlashMetadata()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Reads the flash settings that the picture's file carries: On when its flash fired, else
        /// Off; the front curtain.
        /// </summary>
        public static NGLfpFlashMetadata CreateFromPicture(NGPicture picture)
        {
            NGLfpFlashMetadata metadata = new NGLfpFlashMetadata();
            metadata.m->mode = (int)(picture.m_record.Camera.FlashFired ? Mode.On : Mode.Off);
            metadata.m->curtainTriggerSync = (int)CurtainTriggerSync.Front;
            return metadata;
        }
    }
}
