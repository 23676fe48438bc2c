/*
 * View model contract behind the full-screen stereo view. It opens that view either from a picture
 * with a sorted collection or from an existing picture view model. It forwards pointer input,
 * tracks the player's stereo mode, toggles EDOF and closes the view.
 */
using System.ComponentModel;
using Alsarel.UI.Images.Module.Common.View;
using NG.Player;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public interface IFullscreen3DViewModel
    {
        IFullscreen3DView View { get; set; }
        void Show3DView(NGStereoMode mode, IPicture picToView, ICollectionView sortedPics);
        /// <summary>
        /// This overload reuses a picture view model and adds a screen number and a stereo
        /// strength, instead of a single picture and an ICollectionView.
        /// </summary>
        void Show3DView(NGStereoMode mode, IPictureViewModel pictureViewModel, int screenNum, float stereoStrength);
        object MyContext { get; set; }
        bool OpenFilmstrip { get; set; }
        void CloseView();
        void MouseUp(double normX, double normY);
        void MouseDown(double normX, double normY);
        void MouseMove(double normX, double normY);
        void MouseDrag(double normX, double normY);
        void MouseWheel(double normX, double normY, double delta);
        void MousePan(double normX, double normY);
        void OnChangeStereoBaselineCommand(object arg);
        NGStereoMode PlayerMode { get; set; }
        void SyncPlayerModes(NGStereoMode PlayerMode);
        void ShowEDOF(bool turnOnEDOF);
    }
}
