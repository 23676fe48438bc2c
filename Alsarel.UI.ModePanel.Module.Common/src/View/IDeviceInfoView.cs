namespace Alsarel.UI.ModePanel.Module.Common.View
{
   /// <summary>
   /// Info of a connected camera.
   /// </summary>
   public interface IDeviceInfoView : IInfoSubView
   {
   }
}
