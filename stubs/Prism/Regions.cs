// Stands in for Prism 4's region manager (Microsoft.Practices.Prism.Regions); the program injects it but calls no member.
namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
    }

    public class RegionManager : IRegionManager
    {
    }
}
