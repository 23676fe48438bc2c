/*
 * Implements Prism's logging facade with a Log method that discards every message.
 */
using Microsoft.Practices.Prism.Logging;
using Alsarel.Resources.Common;

namespace Alsarel
{
    public class LoggerAdapter : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
        }
    }
}
