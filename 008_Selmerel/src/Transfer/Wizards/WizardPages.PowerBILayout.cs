/*
 * Base page for Power BI layout pages: it supplies its own layout spec info string name, allows
 * moving on only when the base check and IsLayoutOk both pass, and replaces the toolbar with an
 * empty command list.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Transfer.UiSupport;
using System.Collections.Generic;
using Selmerel.Core;
using System.ComponentModel;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    public class WizardPagePowerBILayout : WizardPageLayout
    {
        private IContainer components;
        protected override string LayoutSpecInfoStringName
        {
            get { return @"PowerBIDefaultLayoutSpecInfo"; }
        }

        public WizardPagePowerBILayout()
        {
            InitializeComponent();
        }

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

        /// <summary>
        /// Starts from a new empty list instead of calling the base page, so these pages show no
        /// layout toolbar commands unless a subclass adds them.
        /// </summary>
        public override List<BarCommandLink> GetPageCommands()
        {
            var retval = new List<BarCommandLink>();

            return retval;
        }

        private static bool IsLayoutOk()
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
            // WizardPagePowerBILayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WizardPagePowerBILayout";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
