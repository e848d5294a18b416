// Stand-in for the Rebex library (namespace Rebex: licence key holder and logging), written from the
// calls this product makes. It is not the vendor's code.
using System.Text;

namespace Rebex
{
    /// <summary>Callers store a key here at start-up; this stand-in needs none and reads nothing from it.</summary>
    public static class Licensing
    {
        public static string Key { get; set; }
    }

    /// <summary>Severity levels; the values match the product's LoggingLevel, which callers cast to and from.</summary>
    public enum LogLevel
    {
        Verbose = 10,
        Debug = 20,
        Info = 30,
        Error = 40,
        Off = int.MaxValue
    }

    /// <summary>Receives the protocol log of a client session.</summary>
    public interface ILogWriter
    {
        LogLevel Level { get; set; }
        void Write(LogLevel level, string area, string message);
    }

    /// <summary>Appends log lines at or above <see cref="Level"/> to a text file.</summary>
    public class FileLogWriter : ILogWriter
    {
        private readonly object _lock = new();

        public FileLogWriter(string path) : this(path, LogLevel.Info) { }

        public FileLogWriter(string path, LogLevel level)
        {
            Path = path;
            Level = level;
            var dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
        }

        public string Path { get; }
        public LogLevel Level { get; set; }

        public void Write(LogLevel level, string area, string message)
        {
            if (level < Level || Level == LogLevel.Off)
                return;
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level,-7} {area}: {message}{Environment.NewLine}";
            lock (_lock)
                File.AppendAllText(Path, line, Encoding.UTF8);
        }
    }
}
