using System.Buffers;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Newtonsoft.Json.Linq;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interface for language intellisense helpers.
    /// </summary>
    public interface ILanguageIntellisenseHelper
    {
        /// <summary>
        /// Handles the event when text changes in the editor.
        /// </summary>
        /// <param name="args">
        /// Includes information about the changes to the text.
        /// </param>
        /// <returns>
        /// A <see cref="ILanguageResponse"/> object containing operations to be performed
        /// in response to the text change.</returns>
        ILanguageResponse TextChanged(EditorTextChangedEventArgs args);
    }
}
