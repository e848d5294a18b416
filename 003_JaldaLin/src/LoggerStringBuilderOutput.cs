/*
 * In-memory log sink: lines accumulate in one StringBuilder, each ending with Environment.NewLine,
 * and GetContent returns the text accumulated so far.
 */
using System.Text;

namespace JaldaLin
{
    public class LoggerStringBuilderOutput : Logger.ILoggerOutput
    {
        private readonly StringBuilder _builder;

        public LoggerStringBuilderOutput()
        {
            _builder = new StringBuilder();
        }

        public string GetContent()
        {
            return _builder.ToString();
        }

        public void AppendLine(string line)
        {
            _builder.AppendLine(line);
        }

        public void Clear()
        {
            _builder.Clear();
        }
    }
}
