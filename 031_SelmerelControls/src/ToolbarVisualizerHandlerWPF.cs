using System;
using System.IO;
using System.Xml.Linq;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Controls
{
    /// <summary>
    /// File and verification actions of the sample text editor's toolbar.
    /// </summary>
    internal static class ToolbarVisualizerHandlerWPF
    {
        /// <summary>
        /// Reads a file of the given type the user picks; null when the dialog is cancelled.
        /// </summary>
        public static string Import(FileType fileType)
        {
            var dialog = new OpenFileDialog { Filter = fileType.GetFilterString() };
            return dialog.ShowDialog() == true ? File.ReadAllText(dialog.FileName) : null;
        }

        /// <summary>
        /// Writes the text to a file the user picks; fileTypeStr is the dialog filter.
        /// </summary>
        public static void ExportToFile(string text, string fileTypeStr)
        {
            var dialog = new SaveFileDialog { Filter = fileTypeStr };
            if (dialog.ShowDialog() == true)
            {
                File.WriteAllText(dialog.FileName, text);
            }
        }

        /// <summary>
        /// Parses the text as XML or JSON and returns the result to show: valid, or the parser's message.
        /// </summary>
        public static string Verify(string text, RestFormatType formatType)
        {
            try
            {
                if (formatType == RestFormatType.Xml)
                {
                    XDocument.Parse(text);
                    return Localizable.Strings.ValidXml;
                }

                JToken.Parse(text);
                return Localizable.Strings.ValidJson;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
