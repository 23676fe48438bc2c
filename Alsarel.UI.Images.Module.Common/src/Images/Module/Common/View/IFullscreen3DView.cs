/*
 * Contract for a full-screen stereo view that holds a renderer, is opened with ShowView and closed
 * with CloseView. It loads pictures, switches the stereo mode, steps the stereo baseline up or
 * down, toggles autoplay and preview mode, and passes pointer input to the player.
 */
using NG.Player;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module.Common.View
{
    public interface IFullscreen3DView
    {
        IFullscreen3DViewModel ViewModel { get; set; }
        INitroRenderer Renderer { get; set; }
        void CloseView();
        bool ShowView(object MyContext, int screen);
        void LoadPicture(IPicture picture);
        void SetViewMode(NGStereoMode PlayerMode);
        void IncrementStereoBaseline();
        void DecrementStereoBaseline();
        void AutoPlay(bool autoPlaying);
        /// <summary>
        /// Pointer input arrives as paired X and Y doubles, the same shape as the Mouse methods of
        /// IFullscreen3DViewModel.
        /// </summary>
        void PlayerMouseUp(double normX, double normY);
        void PlayerMouseDown(double normX, double normY);
        void PlayerMouseMove(double normX, double normY);
        void PlayerMouseDrag(double normX, double normY);
        void PlayerMouseWheel(double normX, double normY, double delta);
        void PlayerMousePan(double normX, double normY);
        void ShowEDOF();
        void ShowPicInFilmstrip(IPicture picture);
        void EnterPreviewMode();
        void ExitPreviewMode();
    }
}
