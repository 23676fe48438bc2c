// Stands in for the native Direct3D 9 / Direct3D 11 half of SurfaceSwapper: no Direct3D device or
// surface queue is made. The renderer draws each frame through the draw function into a 32-bit
// BGRA WriteableBitmap of the image size, and the frame is shown where the D3DImage is shown:
// each Image of the window whose source is the D3DImage is given the frame as its source.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

public partial class SurfaceSwapper
{
    WriteableBitmap m_frame;
    WriteableBitmap m_shownFrame;
    bool m_frameShown;
    IntPtr m_device;

    public SurfaceSwapper()
    {
        m_onIsFrontBufferAvailableChanged = OnIsFrontBufferAvailableChanged;
    }

    /// <summary>
    /// No Direct3D adapter is opened here, so there is none to describe.
    /// </summary>
    public static string GetAdapterDescription()
    {
        return string.Empty;
    }

    /// <summary>
    /// Takes the renderer's device and passes it on through the device function.
    /// </summary>
    public void SetD11Device(IntPtr device)
    {
        m_device = device;
        m_deviceReady = device != IntPtr.Zero;
        UpdateDevice(device);
    }

    /// <summary>
    /// Draws a frame when the renderer has a new one (or the frame was just made) and shows it.
    /// </summary>
    public void DrawImage()
    {
        int width = (int)m_imageSize.Width;
        int height = (int)m_imageSize.Height;
        if (m_bIsBufferUnavailable || m_directXImage == null || width <= 0 || height <= 0)
        {
            return;
        }
        bool newFrame = m_frame == null;
        if (newFrame)
        {
            m_frame = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
            m_bInitSurfaces = true;
        }
        bool frameChanged = m_updateFrameFunc == null || m_updateFrameFunc(width, height);
        if (!newFrame && !frameChanged)
        {
            return;
        }
        long start = Stopwatch.GetTimestamp();
        m_frame.Lock();
        DirectXRender(m_frame.BackBuffer);
        m_frame.AddDirtyRect(new Int32Rect(0, 0, width, height));
        m_frame.Unlock();
        m_lastGpuTime = (Stopwatch.GetTimestamp() - start) * 1000.0 / Stopwatch.Frequency;
        if (!m_frameShown)
        {
            m_frameShown = ShowFrame();
        }
    }

    /// <summary>
    /// Hands the cached copy of the frame to the cache function, and copies it on when that
    /// function asks for it.
    /// </summary>
    public unsafe void SendSurfaceInfo()
    {
        if (m_frame == null)
        {
            return;
        }
        if (m_cachedCopySurfaceOriPtr == null)
        {
            m_cachedCopySurfaceOriPtr = NativeEntryPoints.@new((ulong)(m_frame.BackBufferStride * m_frame.PixelHeight));
        }
        bool shouldCopyNow = false;
        if (SendSurfaceInfoImpl((IntPtr)m_cachedCopySurfaceOriPtr, &shouldCopyNow) == 0 && shouldCopyNow)
        {
            CopyImage();
        }
    }

    /// <summary>
    /// Lets the copy function draw into the cached copy, then shows that copy.
    /// </summary>
    public unsafe void CopyImage()
    {
        if (m_frame == null || m_cachedCopySurfaceOriPtr == null)
        {
            return;
        }
        if (m_copyToCachedSurfaceFunc != null)
        {
            m_copyToCachedSurfaceFunc();
        }
        long size = m_frame.BackBufferStride * m_frame.PixelHeight;
        m_frame.Lock();
        Buffer.MemoryCopy(m_cachedCopySurfaceOriPtr, (void*)m_frame.BackBuffer, size, size);
        m_frame.AddDirtyRect(new Int32Rect(0, 0, m_frame.PixelWidth, m_frame.PixelHeight));
        m_frame.Unlock();
    }

    /// <summary>
    /// The device is the renderer's (SetD11Device), so there is none to create.
    /// </summary>
    void Create11Device()
    {
        m_deviceReady = m_device != IntPtr.Zero;
    }

    /// <summary>
    /// The frame size to use until the image size is set.
    /// </summary>
    void Set11Viewport(int width, int height)
    {
        if (m_imageSize.Width <= 0 || m_imageSize.Height <= 0)
        {
            m_imageSize = new System.Windows.Size(width, height);
        }
    }

    /// <summary>
    /// Drops the frame (the next DrawImage makes one of the new size) and the cached copy.
    /// </summary>
    unsafe void CleanupSurfaces()
    {
        m_frame = null;
        m_frameShown = false;
        NativeEntryPoints.delete(m_cachedCopySurfaceOriPtr);
        m_cachedCopySurfaceOriPtr = null;
        m_bInitSurfaces = false;
    }

    void CleanupDirectX9()
    {
    }

    void CleanupDirectX11()
    {
        m_device = IntPtr.Zero;
        m_deviceReady = false;
    }

    void CleanupDuringAppDomainShutdown()
    {
        Cleanup(true);
    }

    /// <summary>
    /// Gives the frame to each Image of the window (or of the application, when the window has
    /// none: the handle may be another window's) that shows the D3DImage or the frame before.
    /// </summary>
    bool ShowFrame()
    {
        bool shown = false;
        HwndSource source = WindowHandle == IntPtr.Zero ? null : HwndSource.FromHwnd(WindowHandle);
        if (source != null && source.RootVisual != null)
        {
            shown = ShowFrameIn(source.RootVisual);
        }
        if (!shown && Application.Current != null)
        {
            foreach (Window window in Application.Current.Windows)
            {
                shown |= ShowFrameIn(window);
            }
        }
        if (shown)
        {
            m_shownFrame = m_frame;
        }
        return shown;
    }

    bool ShowFrameIn(DependencyObject element)
    {
        bool shown = false;
        Image image = element as Image;
        if (image != null && image.Source != null && (image.Source == m_directXImage || image.Source == m_shownFrame))
        {
            image.Source = m_frame;
            shown = true;
        }
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
        {
            shown |= ShowFrameIn(VisualTreeHelper.GetChild(element, i));
        }
        return shown;
    }
}
