/*
 * Connects rendering delegates supplied by a host to a WPF D3DImage, and holds the native Direct3D
 * 9, Direct3D 11, surface-queue and timing pointers as fields of a partial class. Callers install
 * delegates through write-only properties. DirectXRender, SendSurfaceInfoImpl and UpdateDevice
 * then call those delegates with the current image size and turn exceptions into a failure code or
 * a debug message. Changing ImageSize, or getting the front buffer back, releases the surfaces and
 * redraws; losing the front buffer releases Direct3D 9 resources through Cleanup(false). Dispose
 * and ReleaseResources both end in CleanupDuringAppDomainShutdown.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

using System.Drawing;
using System.Runtime.ExceptionServices;

public partial class SurfaceSwapper : IDisposable
{

    #region members

    /// <summary>
    /// Cleanup calls CleanupSurfaces only while this flag is set.
    /// </summary>
    bool m_bInitSurfaces;
    D3DImage m_directXImage;
    unsafe HWND__* m_hwnd;
    System.Windows.Size m_imageSize;


    //delegates
    public delegate void VoidedFunc();
    public delegate void UpdateD3DDeviceFunc(IntPtr func);
    public delegate int SurfaceInfoFunc(IntPtr func, int width, int height);
    public delegate double GetDoubleFunc();
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool UpdateFrameFunc(int width, int height);

    UpdateD3DDeviceFunc m_updateDeviceFunc;
    SurfaceInfoFunc     m_renderFunc;
    VoidedFunc          m_markDirtyFunc;
    SurfaceInfoFunc     m_cacheSurfaceInfoFunc;
    VoidedFunc          m_copyToCachedSurfaceFunc;
    UpdateFrameFunc     m_updateFrameFunc;

    VoidedFunc          m_resetCachedSurfacesFunc;

    GetDoubleFunc       m_getCopyScreenGpuTimeFunc;

    void ReleaseResources()
    {
        // Uses the same cleanup path as Dispose.
        CleanupDuringAppDomainShutdown();
    }

    public double GetGpuTime()
    {
        // Returns the last stored value and starts no measurement, so it reads 0 until something
        // assigns m_lastGpuTime.
        return m_lastGpuTime;
    }
    public void MarkRendererDirty()
    {
        // With no delegate installed, marking dirty does nothing.
        if (m_markDirtyFunc != null)
        {
            m_markDirtyFunc();
        }
    }
    #endregion

    #region methods - public

    public GetDoubleFunc CopyScreenGpuTimeFunc
    {
        set { m_getCopyScreenGpuTimeFunc = value; }
    }

    public VoidedFunc ResetCachedSurfacesFunc
    {
        set { m_resetCachedSurfacesFunc = value; }
    }
    public UpdateD3DDeviceFunc UpdateDeviceFunc
    {
        set { m_updateDeviceFunc = value; }
    }
    public SurfaceInfoFunc DrawFunc
    {
        // Installing a draw delegate also sets m_shouldD9Block to true.
        set { m_renderFunc = value; m_shouldD9Block = true; }
    }
    public UpdateFrameFunc UpdateRendFrameFunc
    {
        set { m_updateFrameFunc = value; }
    }
    public VoidedFunc DirtyFunc
    {
        set { m_markDirtyFunc = value; }
    }
    public SurfaceInfoFunc CacheSurfaceFunc
    {
        set { m_cacheSurfaceInfoFunc = value; }
    }
    public VoidedFunc CopyToCachedSurfaceFunc
    {
        set { m_copyToCachedSurfaceFunc = value; }
    }


    public unsafe IntPtr WindowHandle
    {
        // Reinterprets the pointer bits without conversion, so a handle set through this property
        // reads back unchanged.
        get { return (IntPtr)(void*)m_hwnd; }
        set { m_hwnd = (HWND__*)(void*)value; }
    }

    public System.Windows.Size ImageSize
    {
        get { return m_imageSize; }
        set
        {
            // Only a real change triggers teardown and redraw; assigning an equal size does
            // nothing.
            if (m_imageSize != value)
            {
                m_imageSize = value;

                // The existing surfaces are released before DrawImage runs with the new size.
                CleanupSurfaces();

                DrawImage();
            }
        }
    }
    public D3DImage WpfImage
    {
        get
        {
            return m_directXImage;
        }
        set
        {
            var oldValue = m_directXImage;
            // Assigning the image that is already held skips unsubscribing and clearing.
            if ( value != oldValue )
            {
                if (oldValue != null)
                {
                    // Disconnect the event handler.
                    oldValue.IsFrontBufferAvailableChanged -= m_onIsFrontBufferAvailableChanged;
                    // Clear the back buffer.
                    IntPtr null_surface = IntPtr.Zero;
                    // m_directXImage still holds the old image here, so the old image stops
                    // pointing at a surface owned by this instance.
                    m_directXImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, null_surface);
                }
                m_directXImage = value;
                if (value != null)
                {
                    // Subscribes the stored handler field; if that field is still null, nothing is
                    // attached.
                    value.IsFrontBufferAvailableChanged += m_onIsFrontBufferAvailableChanged;
                }
            }
        }
    }
    /// <summary>
    /// Direct3D 9 resources are released on every call, but the Direct3D 11 device only when
    /// shutdown is true.
    /// </summary>
    void Cleanup(bool shutdown)
    {
        if (m_bInitSurfaces)
        {
            CleanupSurfaces();
        }
        if (shutdown)
        {
            CleanupDirectX11();
        }
        CleanupDirectX9();
    }

    int InitializeDirectX11()
    {
        Create11Device();
        // The starting viewport is 640 by 480 whatever the image size is, and the method always
        // returns 0.
        Set11Viewport(640, 480);
        return 0;
    }
    /// <summary>
    /// Checks only the two Direct3D 9 and two Direct3D 11 device pointers; queues and DXGI pointers
    /// are not checked.
    /// </summary>
    unsafe bool IsDirectXInitialized()
    {
        if (m_pDirectX9 != null && m_pDirectX9Device != null &&
            m_pDirectX11Device != null && m_pDirectX11DeviceContext != null)
        {
            return true;
        }
        return false;
    }

    int DirectXRender(IntPtr pSurface)
    {
        int rc = 0;
        // With no draw delegate the method returns 0 without drawing.
        if (m_renderFunc != null)
        {
            try
            {
                // The size is truncated toward zero, so a width of 640.7 is passed as 640.
                m_renderFunc(pSurface, (int)m_imageSize.Width, (int)m_imageSize.Height);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Exception in DirectXRender:" + e.ToString());
                // 0x80004005 is the E_FAIL HRESULT, which the caller receives instead of the
                // exception.
                rc = unchecked((int)0x80004005);
            }
        }
        return rc;
    }

    unsafe int SendSurfaceInfoImpl(IntPtr pSurface, bool* should_copy_now)
    {
        int hr = 0;
        if (m_cacheSurfaceInfoFunc != null)
        {
            try
            {
                // Only a result of exactly 1 sets the flag to true. If no delegate is installed or
                // it throws, *should_copy_now is left untouched, so the caller's initial value
                // stands.
                int result = m_cacheSurfaceInfoFunc(pSurface, (int)m_imageSize.Width, (int)m_imageSize.Height);
                *should_copy_now = (result == 1);
            }

            catch (Exception e)
            {
                Debug.WriteLine("Exception in SendSurfaceInfoImpl:" + e.ToString());
                hr = unchecked((int)0x80004005);
            }
        }

        return hr;
    }
    void UpdateDevice(IntPtr device)
    {
        if (m_updateDeviceFunc != null)
        {
            try
            {
                // Failures are only written to debug output; the caller gets no signal.
                m_updateDeviceFunc(device);
            }

            catch (Exception e)
            {
                Debug.WriteLine("Exception in UpdateDevice:" + e.ToString());
            }
        }
    }
    #endregion
    #region event handlers


    void OnIsFrontBufferAvailableChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // NewValue is the new IsFrontBufferAvailable value, stored here inverted.
        m_bIsBufferUnavailable = !((bool)e.NewValue);
        if (!m_bIsBufferUnavailable)
        {
            // Marks the renderer dirty before the redraw so the next draw is not skipped as
            // unchanged.
            MarkRendererDirty();
            DrawImage();
        }
        else
        {
            // Passing false keeps the Direct3D 11 device alive while the front buffer is
            // unavailable.
            Cleanup(false);
        }
    }
    #endregion
    #region fields
    bool m_bIsBufferUnavailable;
    /// <summary>
    /// Must be assigned before WpfImage is set, or the subscription attaches no handler.
    /// </summary>
    DependencyPropertyChangedEventHandler m_onIsFrontBufferAvailableChanged;


    #endregion
    #region pointers
    unsafe ISurfaceQueue* m_pD3D9Queue;
    unsafe ISurfaceProducer* m_pD3D9Producer;
    unsafe ISurfaceConsumer* m_pD3D9Consumer;

    unsafe ISurfaceQueue* m_pD3D11Queue;
    unsafe ISurfaceProducer* m_pD3D11Producer;
    unsafe ISurfaceConsumer* m_pD3D11Consumer;

    unsafe IDirect3D9Ex* m_pDirectX9;
    unsafe IDirect3DDevice9Ex *m_pDirectX9Device;
    unsafe IDXGIDevice * m_pDXGIDevice;
    unsafe IDXGIAdapter * m_pDXGIAdapter;
    unsafe ID3D11Device * m_pDirectX11Device;
    unsafe ID3D11DeviceContext * m_pDirectX11DeviceContext;

    unsafe ID3D11Query ** m_pDirectX11Queries;
    bool m_deviceReady;

    int m_numSurfacesToUpdate;
    int m_numD11SurfacesQueued;
    #endregion


    #region more pointers
    unsafe NativeLayouts.SurfaceMap* m_surfaceMap;
    #endregion
    #region bools (tell renderers what to do)
#pragma warning disable 169
    /// <summary>
    /// Warning 169 (field never used) is turned off for these two flags.
    /// </summary>
    bool m_shouldD9Block;
    bool m_isMainSurface;
    #pragma warning restore 169
    #endregion
    #region resources
    unsafe IDirect3DTexture9* m_d3dImageSurface;
    unsafe ID3D11Texture2D* m_d3dImageD11Representation;

    unsafe NativeLayouts.SurfaceResourceMap* m_surfaceToD11ResourceMap;
    #endregion

    #region caching implementation


    unsafe void* m_cachedCopySurfaceOriPtr;
    #endregion
    #region timing resources
    unsafe ID3D11Query ** m_d11DisjointQueries;
    unsafe ID3D11Query ** m_d11TimerQueries;

    unsafe NativeLayouts.TimerMap* m_timersMap;
    ulong m_lastTick;
    double m_lastGpuTime;
    double m_curTotalCpuTime;
    double m_cpuFreqInvMS;
    #endregion

    #region IDisposable
    /// <summary>
    /// On .NET Framework this attribute lets corrupted-state exceptions reach exception handlers
    /// inside this method.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Both branches run the same cleanup; the finalizer path wraps it in try/finally.
            CleanupDuringAppDomainShutdown();
        }
        else
        {
            try
            {
                CleanupDuringAppDomainShutdown();
            }
            finally
            {
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Tells the runtime not to run a finalizer for this object, because cleanup has already
        // run.
        GC.SuppressFinalize(this);
    }
    #endregion
}
