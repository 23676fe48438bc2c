using Alsarel.UI.Common;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.ModePanel.Module.Info;
using Unity;

namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// The mode panel module: the side panel and the tool panels it switches between, the info
    /// views and the adjustment preset dialogs. Every registration is transient: each window's
    /// mode panel resolves its own panels, and each view model takes its view in its constructor.
    /// </summary>
    public class ModePanelModule : ModuleBase
    {
        protected override void RegisterViews()
        {
            // Side panel and its tool panels
            Container.RegisterType<IModePanelViewModel, ModePanelViewModel>();
            Container.RegisterType<IModePanelView, ModePanelView>();
            Container.RegisterType<ILibraryViewModel, LibraryViewModel>();
            Container.RegisterType<ILibraryView, LibraryView>();
            Container.RegisterType<IInfoViewModel, InfoViewModel>();
            Container.RegisterType<IInfoView, InfoView>();
            Container.RegisterType<IAdjustmentsViewModel, AdjustmentsViewModel>();
            Container.RegisterType<IAdjustmentsView, AdjustmentsView>();
            Container.RegisterType<IFiltersViewModel, FiltersViewModel>();
            Container.RegisterType<IFiltersView, FiltersView>();
            Container.RegisterType<IPresentationViewModel, PresentationViewModel>();
            Container.RegisterType<IPresentationView, PresentationView>();
            Container.RegisterType<IAnimationViewModel, AnimationViewModel>();
            Container.RegisterType<IAnimationView, AnimationView>();
            Container.RegisterType<IDepthEditorToolbarViewModel, DepthEditorToolbarViewModel>();
            Container.RegisterType<IDepthEditorToolbarView, DepthEditorToolbarView>();
            Container.RegisterType<IDepthFXToolbarViewModel, DepthFXToolbarViewModel>();
            Container.RegisterType<IDepthFXToolbarView, DepthFXToolbarView>();

            // Info views, picked by InfoViewModel for the current context
            Container.RegisterType<IPictureInfoView, PictureInfoView>();
            Container.RegisterType<IEventInfoView, EventInfoView>();
            Container.RegisterType<IAlbumInfoView, AlbumInfoView>();
            Container.RegisterType<IDeviceInfoView, DeviceInfoView>();
            Container.RegisterType<IAllEventsInfoView, AllEventsInfoView>();
            Container.RegisterType<IAllPicturesInfoView, AllPicturesInfoView>();
            Container.RegisterType<IPlaylistInfoView, PlaylistInfoView>();
            Container.RegisterType<IWebAlbumInfoView, WebAlbumInfoView>();

            // Preset dialogs, also resolved by the shell and the album window
            Container.RegisterType<ISavePresetViewModel, SavePresetViewModel>();
            Container.RegisterType<ISavePresetView, SavePresetView>();
            Container.RegisterType<ISelectPresetViewModel, SelectPresetViewModel>();
            Container.RegisterType<ISelectPresetView, SelectPresetView>();
        }
    }
}
