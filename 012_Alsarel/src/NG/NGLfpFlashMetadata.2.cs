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

        /// <summary>
        /// Reads the flash settings that the picture's file carries.
        /// </summary>
        public static NGLfpFlashMetadata CreateFromPicture(NGPicture picture)
        {
            throw new NotImplementedException();
        }
    }
}
