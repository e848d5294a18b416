using Selmerel.UIRegression.Localization;
using Serilog;

namespace Selmerel.UIRegression
{
    /// <summary>
    /// Console log of a UI regression run, written through Serilog; a message is written only when
    /// its verbosity level is not above Verbosity. Until InitLogger runs, nothing is written.
    /// </summary>
    public static class Log
    {
        private static ILogger _logger = Serilog.Core.Logger.None;

        public static LogVerbosity Verbosity { get; set; } = LogVerbosity.Level3;

        public static void InitLogger()
        {
            _logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.Console(outputTemplate: LocMessages.ConsoleLogOutputFormat.Text)
                .CreateLogger();
        }

        public static void Debug(string message, int verbosity = (int)LogVerbosity.Level3)
        {
            if (verbosity <= (int)Verbosity)
                _logger.Debug(message);
        }

        public static void Info(string message, int verbosity = (int)LogVerbosity.Level0)
        {
            if (verbosity <= (int)Verbosity)
                _logger.Information(message);
        }

        public static void Error(string message, Exception exception, int verbosity = (int)LogVerbosity.Level0)
        {
            if (verbosity <= (int)Verbosity)
                _logger.Error(exception, message);
        }
    }
}
