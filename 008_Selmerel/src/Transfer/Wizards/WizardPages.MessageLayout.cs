/*
 * Delimited layout page that appends move-up and move-down field commands to the base page's
 * commands and routes two base hooks to the protected _Builder: the processed record count reads
 * its CurrentRecordIndex, and a stop request sets its StopRequested flag.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Transfer.UiSupport;
using System.Collections.Generic;
using Selmerel.Core;
using System.ComponentModel;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
	public class WizardPageDelimitedMessageLayout : WizardPageLayout
	{
        private IContainer components;
        /// <summary>
        /// Not assigned in this class; while it is null the processed count is 0 and stop requests
        /// do nothing.
        /// </summary>
        protected DelimitedLayoutBuilder _Builder;
        protected override string LayoutSpecInfoStringName
        {
            get { return @"DelimitedLayoutDefaultSpecInfo"; }
        }

        public WizardPageDelimitedMessageLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moving on requires both the base check and IsLayoutOk to pass.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                {
                    return false;
                }

                if (!IsLayoutOk())
                {
                    return false;
                }

                return true;
            }
        }

        protected override int GetRecordProcessedCount()
        {
            return _Builder != null ? _Builder.CurrentRecordIndex : 0;
        }

        protected override void OnStopBuildingLayoutRequest()
        {
            if (_Builder != null)
            {
                _Builder.StopRequested = true;
            }
        }

        public override List<BarCommandLink> GetPageCommands()
        {
            // The two move commands come after whatever the base page supplies.
            List<BarCommandLink> retval = base.GetPageCommands();
            retval.Add(CreateLayoutCommand(typeof(MoveFieldUpCommand)));
            retval.Add(CreateLayoutCommand(typeof(MoveFieldDownCommand)));

            return retval;
        }

        private bool IsLayoutOk()
        {
            return true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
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
        #endregion
    }
}
