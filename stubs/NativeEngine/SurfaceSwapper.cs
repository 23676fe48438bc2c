// Stands in for the native Direct3D 9 / Direct3D 11 half of SurfaceSwapper: device and surface
// setup, the surface queues and their release. No Direct3D device is created here, so there is
// nothing to release.
using System;

public partial class SurfaceSwapper
{
    /// <summary>
    /// No Direct3D adapter is opened here, so there is none to describe.
    /// </summary>
    public static string GetAdapterDescription()
    {
        return string.Empty;
    }

    public void SetD11Device(IntPtr device)
    {
        throw new NotImplementedException();
    }

    public void DrawImage()
    {
        throw new NotImplementedException();
    }

    public void SendSurfaceInfo()
    {
        throw new NotImplementedException();
    }

    public void CopyImage()
    {
        throw new NotImplementedException();
    }

    void Create11Device()
    {
        throw new NotImplementedException();
    }

    void Set11Viewport(int width, int height)
    {
        throw new NotImplementedException();
    }

    void CleanupSurfaces()
    {
    }

    void CleanupDirectX9()
    {
    }

    void CleanupDirectX11()
    {
    }

    void CleanupDuringAppDomainShutdown()
    {
    }
}
