using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Base for diagram commands, enabled only while the selected document is a diagram window.
    /// </summary>
    public abstract class DiagramCommandBase : CommandBase
    {
        protected DiagramCommandBase()
        {
            Category = "Diagram";
        }

        private DiagramViewBase _DiagramView;

        public DiagramViewBase DiagramView
        {
            get
            {
	            // Always reads the selected document, so the value given to the setter never
	            // affects this getter.
	            return (IdeManager.SelectedDocument as DocumentWindowDiagram)?.DiagramView;
            }
            set
            {
                _DiagramView = value;
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled && DiagramView != null;
            }
        }
    }
}
