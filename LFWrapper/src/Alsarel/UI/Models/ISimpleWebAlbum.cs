namespace Alsarel.UI.Models
{
    /// <summary>
    /// An album kept by the web service, which pictures can be posted into.
    /// </summary>
    public interface ISimpleWebAlbum
    {
        string Id { get; }
        string Description { get; }
        bool IsPublic { get; }
    }
}
