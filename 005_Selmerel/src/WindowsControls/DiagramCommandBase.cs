/*
 * Shared base for diagram commands. It files each command under the Diagram category and reads the
 * target view from whichever document the IDE has selected at that moment. The command turns
 * disabled whenever that document is not a WPF diagram window, and also whenever the base command
 * is disabled.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.WindowsControls
{
    public abstract class DiagramCommandBase : CommandBaseWPF
    {
        protected DiagramCommandBase()
        {
            Category = "Diagram";
        }

        private DiagramViewBaseWPF _DiagramView;

        public DiagramViewBaseWPF DiagramView
        {
            get
            {
	            return (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.DiagramView;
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
