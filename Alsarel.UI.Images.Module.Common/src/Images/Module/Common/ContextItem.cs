namespace Alsarel.UI.Images.Module.Common
{
    /// <summary>
    /// One view shown in an images panel, kept on the panel controller's stack so that going back
    /// can show it again: the view, its view model, what it showed (album, device, filter name ...),
    /// the picture open in it and the window's picture list.
    /// </summary>
    public class ContextItem
    {
        public object ContextView { get; set; }
        public object ContextData { get; set; }
        public object ContextParameter { get; set; }
        public object Picture { get; set; }
        public object Pictures { get; set; }
    }
}
