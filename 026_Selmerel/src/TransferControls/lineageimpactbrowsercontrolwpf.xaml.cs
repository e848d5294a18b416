/*
 * A dockable control that passes ItemPath and CreateLineageImpact on to its lineageImpactTree. The
 * static ShowLineage activates the "LineageImpactBrowser" window, gets this control from it, sets
 * the path and builds the impact without appending.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using System.Windows;
using System.Windows.Controls;


namespace Selmerel.TransferControls
{
    public partial class LineageImpactBrowserControlWPF : BaseDockableControlWithBannerWPF
    {
        public LineageImpactBrowserControlWPF()
        {
            InitializeComponent();
        }

        public string ItemPath
        {
            get { return lineageImpactTree.ItemPath; }
            set { lineageImpactTree.ItemPath = value; }
        }

        public void CreateLineageImpact(bool append = false)
        {
            lineageImpactTree.CreateLineageImpact(append);
        }

        public static void ShowLineage(string path)
        {
            IdeManager.Instance.ActivateDockableWindow("LineageImpactBrowser", false);
            // The cast throws if the window's inner control is not this type.
            var control = (LineageImpactBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("LineageImpactBrowser");
            control.ItemPath = path;
            control.CreateLineageImpact();
        }
    }
}
