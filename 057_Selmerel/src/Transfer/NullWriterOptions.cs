using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// For a null writer.
    /// </summary>
    public class NullWriterOptions : WriterOptions
    {
        public NullWriterOptions()
        {
        }
    }
}
