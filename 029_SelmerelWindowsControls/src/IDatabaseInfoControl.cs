using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// For controls that show or edit one DatabaseInfo within a designer context.
    /// </summary>
    public interface IDatabaseInfoControl
    {
        /// <summary>
        /// Get or set the designer context
        /// </summary>  
        DesignerContext DesignerContext { get; set; }

        /// <summary>
        /// Get or set the current instance
        /// </summary>
        DatabaseInfo CurrentInstance { get; set; }
    }
}
