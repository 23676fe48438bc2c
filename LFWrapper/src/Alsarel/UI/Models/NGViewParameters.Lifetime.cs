namespace Alsarel.UI.Models
{
    using System.Collections.Generic;

    public partial class NGViewParameters
    {
        /// <summary>
        /// The depth-effect containers are managed objects, so they are kept here rather than in
        /// the native block.
        /// </summary>
        private IList<IDepthFxContainer> m_dfx = new List<IDepthFxContainer>();

        /// <summary>
        /// A new object holds the latest version, the as-shot white balance and every default.
        /// </summary>
        public unsafe NGViewParameters()
        {
            this.m = NGViewParametersPrivate.Create();
        }

        /// <summary>
        /// Copies every value and the list of depth-effect containers, so changing the copy leaves
        /// the source as it was.
        /// </summary>
        public unsafe NGViewParameters(NGViewParameters source) : this()
        {
            BelsaTia.ViewParameters.Copy((BelsaTia.ViewParameters*) this.m, (BelsaTia.ViewParameters*) source.m);
            this.m_dfx = new List<IDepthFxContainer>(source.m_dfx);
        }

        ~NGViewParameters()
        {
            this.Dispose(false);
        }

        public virtual unsafe int version
        {
            get
            {
                return NGViewParametersPrivate.version((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_version((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe NGWhiteBalanceMode whiteBalanceMode
        {
            get
            {
                return NGViewParametersPrivate.whiteBalanceMode((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_whiteBalanceMode((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual IList<IDepthFxContainer> dfx
        {
            get
            {
                return this.m_dfx;
            }
            set
            {
                this.m_dfx = value;
            }
        }

        private unsafe void ReleaseNative()
        {
            NativeEntryPoints.delete(this.m);
            this.m = null;
        }
    }
}
