/*
 * Presents Direct3D content as a WPF image by wrapping a SurfaceSwapper that is created on first
 * access and given this image as WpfImage. The window handle and each delegate are kept in fields
 * and copied onto the swapper twice: once when it is built, and again on every later assignment.
 * Callers may therefore set them before or after the swapper exists. Drawing, surface-info
 * sending, copying, device setup and GPU-time queries all pass through to the swapper. DrawImage
 * and SendCacheSurfaceInfo do nothing while their delegate field is null.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// WPF image that presents Direct3D surfaces through a surface swapper.
    /// </summary>
    public sealed class DirectXImage : D3DImage, IDisposable
    {
        /// <summary>
        /// Guards Dispose(bool) so the swapper is disposed at most once.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Backing field for the lazy D3DSurfaceSwapper property; it stays null until that property
        /// is first read.
        /// </summary>
        private SurfaceSwapper _d3dSurfaceSwapper;
        /// <summary>
        /// These delegate fields hold values assigned before the swapper exists, so the initializer
        /// in D3DSurfaceSwapper can copy them in when it builds the swapper.
        /// </summary>
        private SurfaceSwapper.UpdateD3DDeviceFunc _updateDeviceFunc;
        private SurfaceSwapper.UpdateFrameFunc _updateFrameFunc;
        private SurfaceSwapper.SurfaceInfoFunc _renderFunc;
        private SurfaceSwapper.SurfaceInfoFunc _cacheSurfaceInfoFunc;
        private SurfaceSwapper.VoidedFunc _renderToCachedSurfaceFunc;
        private SurfaceSwapper.VoidedFunc _markDirtyFunc;
        private SurfaceSwapper.VoidedFunc _resetCachedSurfacesFunc;
        private SurfaceSwapper.GetDoubleFunc _copyScreenGpuTimeFunc;

        private IntPtr _windowHandle;
        public IntPtr WindowHandle
        {
            get { return _windowHandle; }
            set
            {
                _windowHandle = value;
                // The null test reads the lazy property, which builds the swapper if needed.
                // Setting the handle therefore creates the swapper on first use before handing it
                // the value; each setter below follows the same pattern.
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.WindowHandle = _windowHandle;
                }
            }
        }

        public SurfaceSwapper.UpdateD3DDeviceFunc UpdateDeviceFunc
        {
            get { return _updateDeviceFunc; }
            set
            {
                _updateDeviceFunc = value;
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.UpdateDeviceFunc = _updateDeviceFunc;
                }
            }
        }

        public SurfaceSwapper.UpdateFrameFunc UpdateRendFrameFunc
        {
            get { return _updateFrameFunc; }
            set
            {
                _updateFrameFunc = value;
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.UpdateRendFrameFunc = _updateFrameFunc;
                }
            }
        }

        /// <summary>
        /// RenderFunc is forwarded under the swapper's name DrawFunc.
        /// </summary>
        public SurfaceSwapper.SurfaceInfoFunc RenderFunc
        {
            get { return _renderFunc; }
            set
            {
                _renderFunc = value;
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.DrawFunc = _renderFunc;
                }
            }
        }

        /// <summary>
        /// MarkDirtyFunc is forwarded as the swapper's DirtyFunc.
        /// </summary>
        public SurfaceSwapper.VoidedFunc MarkDirtyFunc
        {
            get { return _markDirtyFunc; }
            set
            {
                _markDirtyFunc = value;
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.DirtyFunc = _markDirtyFunc;
                }
            }
        }

        /// <summary>
        /// CacheSurfaceInfoFunc is forwarded as the swapper's CacheSurfaceFunc.
        /// </summary>
        public SurfaceSwapper.SurfaceInfoFunc CacheSurfaceInfoFunc
        {
            get { return _cacheSurfaceInfoFunc; }
            set
            {
                _cacheSurfaceInfoFunc = value;
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.CacheSurfaceFunc = _cacheSurfaceInfoFunc;
                }
            }
        }

        /// <summary>
        /// RenderCopySurfaceFunc is forwarded as the swapper's CopyToCachedSurfaceFunc.
        /// </summary>
        public SurfaceSwapper.VoidedFunc RenderCopySurfaceFunc
        {
            get { return _renderToCachedSurfaceFunc; }
            set
            {
                _renderToCachedSurfaceFunc = value;
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.CopyToCachedSurfaceFunc = _renderToCachedSurfaceFunc;
                }
            }
        }
        public SurfaceSwapper.VoidedFunc ResetCachedSurfacesFunc
        {
            get { return _resetCachedSurfacesFunc; }
            set
            {
                _resetCachedSurfacesFunc = value;
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.ResetCachedSurfacesFunc = _resetCachedSurfacesFunc;
                }
            }
        }
        public SurfaceSwapper.GetDoubleFunc CopyScreenGpuTimeFunc
        {
            get { return _copyScreenGpuTimeFunc; }
            set
            {
                _copyScreenGpuTimeFunc = value;
                if (D3DSurfaceSwapper != null)
                {
                    D3DSurfaceSwapper.CopyScreenGpuTimeFunc = _copyScreenGpuTimeFunc;
                }
            }
        }

        private SurfaceSwapper D3DSurfaceSwapper
        {
            get
            {
                // On first read the swapper is built from the current field values, so delegates
                // and the handle assigned earlier are not lost.
                if (_d3dSurfaceSwapper == null)
                {
                    // Create a new instance of surface swapper
                    _d3dSurfaceSwapper = new SurfaceSwapper
                                                 {
                                                     WpfImage = this,
                                                     WindowHandle = _windowHandle,
                                                     DrawFunc = _renderFunc,
                                                     CacheSurfaceFunc = _cacheSurfaceInfoFunc,
                                                     CopyToCachedSurfaceFunc = _renderToCachedSurfaceFunc,
                                                     UpdateDeviceFunc = _updateDeviceFunc,
                                                     UpdateRendFrameFunc = _updateFrameFunc,
                                                     DirtyFunc = _markDirtyFunc,
                                                     ResetCachedSurfacesFunc = _resetCachedSurfacesFunc,
                                                     CopyScreenGpuTimeFunc = _copyScreenGpuTimeFunc
                                                 };
                }
                return _d3dSurfaceSwapper;
            }
            set
            {
                // Used by Dispose to drop the reference after the swapper has been disposed.
                if (_d3dSurfaceSwapper != value)
                {
                    _d3dSurfaceSwapper = value;
                }
            }
        }

        private Size _imageSize;
        public Size ImageSize
        {
            get { return _imageSize; }
            set
            {
                // Only set it when the sizes are different
                if (_imageSize != value)
                {
                    // A repeated size is ignored, so the swapper only sees real changes. For
                    // example, setting 640x480 twice reaches it once. A new size also creates the
                    // swapper if it did not exist.
                    _imageSize = value;
                    D3DSurfaceSwapper.ImageSize = _imageSize;
                }
            }
        }

        /// <summary>
        /// Passes D3D device into plugin.
        /// </summary>
        public void SetDevice(IntPtr device)
        {
            // Hands the raw device pointer to the swapper's SetD11Device and creates the swapper
            // first if needed.
            D3DSurfaceSwapper.SetD11Device(device);
        }

        public double GetGpuTime()
        {
            // Returns whatever timing value the swapper reports, creating the swapper if needed.
            return D3DSurfaceSwapper.GetGpuTime();
        }

        // Renders the device if the rendering function is available
        public void DrawImage()
        {
            // Checks this class's own field rather than the swapper's DrawFunc, so clearing
            // _renderFunc in Dispose makes later calls do nothing.
            if (_renderFunc != null)
            {
                D3DSurfaceSwapper.DrawImage();
            }
        }

        // Sends the cached surface info to the client if the send cache surface function
        // is available
        public void SendCacheSurfaceInfo()
        {
            if (_cacheSurfaceInfoFunc != null)
            {
                // Skipped while _cacheSurfaceInfoFunc is null, so the swapper is only asked to
                // send when a receiver delegate was supplied.
                D3DSurfaceSwapper.SendSurfaceInfo();
            }
        }

        // Copies the cached surface to a new surface
        public void CopyImage()
        {
            // Unlike DrawImage, this runs without checking any delegate.
            D3DSurfaceSwapper.CopyImage();
        }

        protected override Freezable CreateInstanceCore()
        {
            // Freezable uses this to make clones; the new instance starts with no handle,
            // delegates or swapper.
            return new DirectXImage();
        }

        #region IDisposable methods and properties

        /// <summary>
        /// Desturctor.
        /// </summary>
        ~DirectXImage()
        {
            // Passes false so only the _disposed flag is set; the swapper is not touched from the
            // finalizer thread.
            Dispose(disposing: false);
        }

        /// <summary>
        /// Disposes of this objec and all disposable components it contains.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(disposing: true);

            // Suppress finalization now we've done neccessary disposing.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of all disposable components this object contains.
        /// </summary>
        /// <param name="disposing">Are we trying to dispose? False implies finalization has already occurred (don't dispose, we can't).</param>
        public void Dispose(bool disposing)
        {
            // Repeated calls return here without side effects.
            if (_disposed)
            {
                return;
            }

            if(disposing)
            {
                if(D3DSurfaceSwapper != null)
                {
                    // Clearing _renderFunc turns DrawImage into a no-op from now on.
                    _renderFunc = null;
                    _markDirtyFunc = null;

                    // Dispose is called on the swapper before the reference is dropped, so its own
                    // resources are released first.
                    D3DSurfaceSwapper.Dispose();
                    D3DSurfaceSwapper = null;
                }
            }

            // Set on both paths, so after finalization-style disposal a later Dispose(true) also
            // returns immediately.
            _disposed = true;
        }

        #endregion
    }
}
