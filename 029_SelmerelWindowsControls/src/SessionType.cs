using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Specifies the type of a parser session.
    /// </summary>
    public enum SessionType
    {
        /// <summary>
        /// Which parser session an operation belongs to.
        /// </summary>
        CompletionOperation,
        QuickInfoOperation,
        ParameterInfoOperation
    }
}
