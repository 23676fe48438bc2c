/*
 * A picture model over NativePictureBase with a visibility flag that raises change notification
 * and flash metadata built lazily from the picture itself.
 */
using System.Runtime.InteropServices;
using NG;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public partial class NGPicture : NativePictureBase, IPicture
    {
        bool m_isVisible;
        object m_lock;
        NGLfpFlashMetadata m_flashMetadata;
        public virtual bool IsVisible
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_isVisible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_isVisible = value;
                base.NotifyPropertyChanged("IsVisible");
            }
        }
        public virtual NGLfpFlashMetadata FlashMetadata
        {
            get
            {
                // Built on first read and cached; a null result from CreateFromPicture is not
                // kept, so the next read tries again.
                if (this.m_flashMetadata == null) {
                    this.m_flashMetadata = NGLfpFlashMetadata.CreateFromPicture(this);
                }
                return this.m_flashMetadata;
            }
        }
    }
}
