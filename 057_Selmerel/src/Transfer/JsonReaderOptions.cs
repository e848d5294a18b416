/*
 * Adds two JSON settings, IsArray and LayoutGenerateOption, to the file reader options; the path
 * constructor builds a new FilePath from the given string.
 */
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer
{
    public class JsonReaderOptions : FileReaderOptions
    {
        public JsonReaderOptions()
        {
            
        }
        public JsonReaderOptions(string filePath)
        {
            FilePathResolved = new FilePath(filePath, true);
        }

        /// <summary>
        /// The copy constructor copies the base settings as well as IsArray and LayoutGenerateOption.
        /// </summary>
        public JsonReaderOptions(JsonReaderOptions other): base(other)
        {
            // A null source leaves both settings at their defaults.
            if (other == null)
                return;

            IsArray = other.IsArray;
            LayoutGenerateOption = other.LayoutGenerateOption;
        }

        public bool IsArray { get; set; }
        public LayoutGenerateOption LayoutGenerateOption { get; set; } 
    }
}
