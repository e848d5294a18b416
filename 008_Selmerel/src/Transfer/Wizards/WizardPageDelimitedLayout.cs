/*
 * Shared base for the source and destination delimited layout wizard pages. It holds the delimited
 * layout builder that a subclass creates during a build. Progress is read from that builder, and
 * stop requests are forwarded to it. It also appends field reordering commands to the page's
 * command list.
 */
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Infragistics.Win.UltraWinGrid;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.DataModel;
using Selmerel.Persistence;
using Selmerel.Transfer.UiSupport;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public class WizardPageDelimitedLayout : WizardPageLayout
	{	
		/// <summary>
		/// Null until a subclass assigns it during a build; while it is null, progress reads as 0
		/// and stop requests have no effect.
		/// </summary>
		protected Selmerel.Transfer.UiSupport.DelimitedLayoutBuilder _Builder;	

		private System.ComponentModel.IContainer components = null;

        public WizardPageDelimitedLayout()
		{
            InitializeComponent();
		}

        protected override string LayoutSpecInfoStringName
        {
            get { return "DelimitedLayoutDefaultSpecInfo"; }
        }

        /// <summary>
        /// Moving on requires the base page's checks and the local layout check to both pass.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                if (!IsLayoutOk())
                    return false;

                return true;
            }
        }

        protected override int GetRecordProcessedCount()
        {
            // The builder's current record index serves as the processed count, so reported
            // progress follows how far the scan has read.
            if (_Builder != null)
                return _Builder.CurrentRecordIndex;

            return 0;
        }

        protected override void OnStopBuildingLayoutRequest()
        {
            // Only raises the builder's stop flag; nothing here interrupts the build directly.
            if (_Builder != null)
                _Builder.StopRequested = true;
        }

        public override List<BarCommandLink> GetPageCommands()
        {
            // The two move commands go after the base page's commands, so they appear last.
            List<BarCommandLink> links = base.GetPageCommands();

            links.Add(CreateLayoutCommand(typeof(MoveFieldUpCommand)));
            links.Add(CreateLayoutCommand(typeof(MoveFieldDownCommand)));

            return links;
        }

        private bool IsLayoutOk()
        {
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WizardPageDelimitedLayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WizardPageDelimitedLayout";
            this.ResumeLayout(false);
        }
    }
}
