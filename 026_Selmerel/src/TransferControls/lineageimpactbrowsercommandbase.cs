using Selmerel.IDE;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// The base class for commands in the lineage impact browser. It sets the category to "Lineage"
    /// and holds the ItemPath the caller gives it. Subclasses override Perform, because the base
    /// version only calls NotYetImplemented.
    /// </summary>
    public class LineageImpactBrowserCommandBase : CommandBase
    {
        public string ItemPath { get; set; }

        /// <summary>
        /// Each read of this property activates the "LineageImpactBrowser" window before getting
        /// its inner control, and the cast throws if that control is a different type.
        /// </summary>
        protected LineageImpactBrowserControlWPF Control
        {
            get
            {
                IdeManager.Instance.ActivateDockableWindow("LineageImpactBrowser", false);
                return (LineageImpactBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("LineageImpactBrowser");
            }
        }

        public LineageImpactBrowserCommandBase()
        {
            Category = "Lineage";
        }

        protected override void Perform()
        {
            NotYetImplemented();
        }


    }
}
