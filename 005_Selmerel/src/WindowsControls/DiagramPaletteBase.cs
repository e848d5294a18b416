/*
 * A palette control built on the diagram library's GoPalette. It follows the designer pattern:
 * InitializeComponent creates a component container, and Dispose releases it only when disposing
 * is true, before the base dispose runs.
 */
using QuaneniaSoftware.UIStudio.Dock;
using Selmerel.Core;
using Northwoods.Go;
using Northwoods.Go.Layout;

namespace Selmerel.WindowsControls
{
    public class DiagramPaletteBase : GoPalette
    {
        private System.ComponentModel.IContainer components = null;

        public DiagramPaletteBase()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
