// Stands in for Prism 4's logging facade (Microsoft.Practices.Prism.Logging).
namespace Microsoft.Practices.Prism.Logging
{
    public enum Category
    {
        Info
    }

    public enum Priority
    {
        Low
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
