/*
 * Static wrapper over one named log4net logger. Configure must run first to load the XML settings
 * from the application configuration, and Shutdown flushes and closes the appenders.
 */
using System;
using log4net;
using log4net.Config;

namespace DORRIVIO.ConfigurationTool.Infrastructure.Loggers
{
    public static class Logger
    {
        public static void Configure()
        {
            XmlConfigurator.Configure();
        }

        public static void Shutdown()
        {
            LogManager.Shutdown();
        }

        public static void LogException(String message, Exception ex)
        {
            logger.Error(message, ex);
        }

        public static void LogException(Exception ex)
        {
            // Logs the exception with an empty message.
            logger.Error(String.Empty, ex);
        }

        public static void LogException(String message)
        {
            logger.Error(message);
        }

        public static void LogInfo(string message, params object[] parameters)
        {
            // The message goes through string.Format only when arguments are given. Without
            // arguments, braces in the message are logged unchanged. With arguments, placeholders
            // such as {0} are filled.
            logger.Info(parameters != null && parameters.Length > 0 ? string.Format(message, parameters) : message);
        }

        public static void LogDebug(string message, params object[] parameters)
        {
            logger.Debug(parameters != null && parameters.Length > 0 ? string.Format(message, parameters) : message);
        }

        private static readonly ILog logger = LogManager.GetLogger("Minevel.ConfigurationTool");
    }
}
