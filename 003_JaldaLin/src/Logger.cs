/*
 * Static logging front end: Info, Warn, Error and Debug each build one text line and pass it to
 * the ILoggerOutput set by Init. Warn and Error first fold an optional exception into the message.
 * Append then applies the ActiveCategories filter, stamps the local time, strips the category from
 * the tag and adds the caller member and line. Until Init supplies a non-null output, lines are
 * dropped, GetContent returns null and Clear does nothing.
 */
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public static class Logger
    {
        /// <summary>
        /// Derived from the const SEPARATOR, so it is 1; Append uses it to skip past the separator
        /// once the category is cut off the tag.
        /// </summary>
        private static readonly int SEPARATOR_LENGTH = SEPARATOR.Length;

        public interface ILoggerOutput
        {
            string GetContent();
            void Clear();
            void AppendLine(string line);
        }


        public const string SECTION_BEGIN = ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>";
        public const string SECTION_END   = "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<";

        // a category/tag separator in a logger tag
        public const string SEPARATOR = "/";

        private static ILoggerOutput _output;

        /// <summary>
        /// Category filter: null lets every line through and an empty list silences all logging.
        /// Otherwise a tag with a separator is kept only if its text before the first separator
        /// exactly matches an entry, and tags without a separator pass unfiltered.
        /// </summary>
        public static List<string> ActiveCategories;

        public static void Init(ILoggerOutput output) => _output = output;

        public static void Info(string tag, string message = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
            => Append(Types.Info, tag, message, callerMemberName, callerLineNumber);

        public static void Warn(string tag, string message = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
            => Warn(tag, null, message, callerMemberName, callerLineNumber);

        public static void Warn(string tag, Exception ex, string message = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            message = MergeExceptionAndMessage(ex, message);
            Append(Types.Warn, tag, message, callerMemberName, callerLineNumber);
        }

        public static void Error(string tag, string message = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
            => Error(tag, null, message, callerMemberName, callerLineNumber);

        public static void Error(string tag, Exception ex, string message = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            message = MergeExceptionAndMessage(ex, message);
            Append(Types.Error, tag, message, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// A non-empty message with no exception is kept. A message plus an exception gives "msg /
        /// EXCEPTION:text". An empty message with an exception gives "EXCEPTION:text". If both are
        /// absent, the empty message is returned.
        /// </summary>
        private static string MergeExceptionAndMessage(Exception ex, string message)
        {
            if (message != "" && ex == null)
                message = message ?? "";

            else if (message != "" && ex != null)
                message = $"{message} / EXCEPTION:{ex.Message}";

            else if (ex != null)
                message = $"EXCEPTION:{ex.Message}";

            return message;
        }

        public static void Debug(string message = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
            => Append(Types.Debug, "###################### DEBUG ###############", message, callerMemberName, callerLineNumber);

        enum Types { Info, Warn, Error, Debug };

        private static void Append(Types type, string tag, string message, string callerMemberName = "", int callerLineNumber = 0)
        {
            if (ActiveCategories != null && ActiveCategories.Count == 0)
                return;

            var t = "";
            switch (type)
            {
                case Types.Info:
                    t = "I";
                    break;
                case Types.Warn:
                    t = "W";
                    break;
                case Types.Error:
                    t = "E";
                    break;
                default:
                    t = "D";
                    break;
            }
            var time = "";
            {
                var now = DateTime.Now;
                time = $"{now.Hour:00}:{now.Minute:00}:{now.Second:00}.{now.Millisecond:0000} ";
            }
            
            var category = "";
            var separatorPos = tag.IndexOf(SEPARATOR, StringComparison.Ordinal);
            if (separatorPos >= 0)
            {
                category = tag.Substring(0, separatorPos);
                if (ActiveCategories != null && !ActiveCategories.Any(c => c.Equals(category)))
                    return;
                
                tag = tag.Substring(separatorPos + SEPARATOR_LENGTH);
            }

            var caller = FormatCaller(null, callerMemberName, callerLineNumber);
            var fullLine = $">>> {time} {tag}.{caller} ({t}): {message}";
            _output?.AppendLine(fullLine);
        }

        public static string GetContent() => _output?.GetContent();

        public static void Clear() => _output?.Clear();

        public static string FormatCaller(string callerFilePath, string callerMemberName, int callerLineNumber)
        {
            // A path with no slash makes LastIndexOfAny return -1, so Substring(0) keeps the whole
            // path. For example, "src/Logger.cs", "Info", 42 gives "Logger.cs:Info:42". Append
            // passes null here and gets "Info:42".
            if (callerFilePath != null)
            {
                var pos = callerFilePath.LastIndexOfAny(new[]{ '/', '\\' });
                var fileName = callerFilePath.Substring(pos+1);
			    return $"{fileName}:{callerMemberName}:{callerLineNumber}";
            }
            else
            {
			    return $"{callerMemberName}:{callerLineNumber}";
            }
		}
    }
}
