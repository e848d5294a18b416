/*
 * Overrides the element step of EncodedUrlMetaBuilder so each non-blank value becomes an
 * OpenApiMetaElement typed as a text or a file field. It also offers a check for whether a string
 * looks like a file path.
 */
using System;
using System.IO;
using System.Linq;

namespace Selmerel.Core
{
    public class MultipartMetaBuilder : EncodedUrlMetaBuilder
    {
        public MultipartMetaBuilder(string EncodedUrlText, string topMetaName, bool useTopMetaObjectAsRoot = false) : base(EncodedUrlText, topMetaName, useTopMetaObjectAsRoot)
        {

        }

        protected override void AddElement(MetaObject type, string propertyName, string value)
        {
            try
            {
                if (type is null || string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                // Trailing double quotes are stripped before trailing single quotes. So a.txt'"
                // becomes a.txt, while a.txt"' keeps its double quote.
                value = value.TrimEnd('"').TrimEnd('\'');

                var fieldType = value.GetFileType() == FileType.None ? MultipartFieldType.Text : MultipartFieldType.File; // Multipart file field has no particular type therefore we will assume it's a text on default
                OpenApiMetaElement element = new OpenApiMetaElement(propertyName, value, fieldType);
                type.Elements.Add(element);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Example: report.pdf passes, report fails for lacking an extension, and a blank string
        /// fails at once.
        /// </summary>
        public static bool IsValidFilePath(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            var invalidPathChars = Path.GetInvalidPathChars();
            string fileExtension = Path.GetExtension(value);

            return !string.IsNullOrWhiteSpace(value) && !value.Any(c => invalidPathChars.Contains(c)) && !string.IsNullOrWhiteSpace(fileExtension);
        }
    }
}
