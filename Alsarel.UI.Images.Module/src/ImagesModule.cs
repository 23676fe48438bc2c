using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Unity;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The images module: the picture panels of a window (library, album, pictures, camera, web
    /// album, picture, depth editor, fullscreen 3D) with their views. Every window gets its own
    /// controller, and the controller its own view models, so each registration is transient.
    /// </summary>
    public class ImagesModule : ModuleBase
    {
        protected override void RegisterViews()
        {
            Container.RegisterType<IImagePanelController, ImagePanelController>();

            Container.RegisterType<IAlbumViewModel, AlbumViewModel>();
            Container.RegisterType<IAlbumView, AlbumView>();
            Container.RegisterType<IPicturesViewModel, PicturesViewModel>();
            Container.RegisterType<IPicturesView, PicturesView>();
            Container.RegisterType<IEventsViewModel, EventsViewModel>();
            Container.RegisterType<IEventsView, EventsView>();
            Container.RegisterType<IDeviceViewModel, DeviceViewModel>();
            Container.RegisterType<IDeviceView, DeviceView>();
            Container.RegisterType<IWebAlbumViewModel, WebAlbumViewModel>();
            Container.RegisterType<IWebAlbumView, WebAlbumView>();

            Container.RegisterType<IPictureViewModel, PictureViewModel>();
            Container.RegisterType<IPictureView, PictureView>();
            Container.RegisterType<ITimelineView, TimelineView>();
            Container.RegisterType<IRadialOverlayView, RadialOverlayView>();
            Container.RegisterType<IImageInsOverlayView, ImageInsOverlayView>();
            Container.RegisterType<IDepthEditorViewModel, DepthEditorViewModel>();
            Container.RegisterType<IDepthEditorView, DepthEditorView>();
            Container.RegisterType<ICropViewModel, CropViewModel>();
            Container.RegisterType<ICropView, CropView>();
            Container.RegisterType<IFullscreen3DViewModel, Fullscreen3DViewModel>();
            Container.RegisterType<IFullscreen3DView, Fullscreen3DView>();

            Container.RegisterType<IPlaylistViewModel, PlaylistViewModel>();
            Container.RegisterType<IPlaylistView, PlaylistView>();
        }
    }
}
