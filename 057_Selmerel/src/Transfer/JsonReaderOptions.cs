using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer
{
    public class JsonReaderOptions : FileReaderOptions
    {
        public JsonReaderOptions()
        {
            
        }
        /// <summary>
        /// Leaves every other setting at its default value.
        /// </summary>
        public JsonReaderOptions(string filePath)
        {
            FilePathResolved = new FilePath(filePath, true);
        }

        /// <summary>
        /// The copy constructor copies only the base settings, so IsArray and LayoutGenerateOption
        /// keep their defaults.
        /// </summary>
        public JsonReaderOptions(JsonReaderOptions other): base(other)
        {
            
        }

        public bool IsArray { get; set; }
        public LayoutGenerateOption LayoutGenerateOption { get; set; } 
    }
}
