using System.Windows.Forms;

namespace Selmerel.IDE
{
    /// <summary>
    /// A user control that hosts a <see cref="DockManager"/> with auto-hide panels on every edge.
    /// </summary>
    public partial class DockableWindowWrapper : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DockableWindowWrapper"/> class.
        /// </summary>
        /// <overloads>Initializes a new instance of the <see cref="DockableWindowWrapper"/> class.</overloads>
        public DockableWindowWrapper()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }
    }
}
