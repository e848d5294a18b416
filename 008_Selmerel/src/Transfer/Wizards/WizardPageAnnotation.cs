/*
 * A wizard page that holds one annotation options control, docked to fill the page, and passes the
 * page's item data to that control when the base flow page calls OnActionChanged, but only if that
 * data is a comment item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
        ImageName = "MapPage",
        Title =  "Comment",
        Tooltip = "Comment")]
    public class WizardPageAnnotation : WizardPageFlowBase
    {
        private IContainer components;
        private AnnotationOptionsControl annotationOptionsControl1;

        public WizardPageAnnotation()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // The as-cast yields null for any other item type, so the early return leaves the
            // control showing whatever Action it had before.
            DataflowItemDataComment annotation = ItemData as DataflowItemDataComment;

            if (annotation == null)
                return;

            annotationOptionsControl1.Action = annotation;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class still runs its own disposal even when components is null or disposing
            // is false.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.annotationOptionsControl1 = new AnnotationOptionsControl();
            this.SuspendLayout();
            // 
            // annotationOptionsControl1
            // 
            this.annotationOptionsControl1.AllowSkinning = true;
            this.annotationOptionsControl1.ApplyControlFormatting = false;
            this.annotationOptionsControl1.AutoScroll = true;
            this.annotationOptionsControl1.DesignerContext = null;
            this.annotationOptionsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.annotationOptionsControl1.Location = new System.Drawing.Point(0, 0);
            this.annotationOptionsControl1.Name = "annotationOptionsControl1";
            this.annotationOptionsControl1.Size = new System.Drawing.Size(529, 302);
            this.annotationOptionsControl1.TabIndex = 1;
            this.annotationOptionsControl1.Title = null;
            // 
            // WizardPageAnnotation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.annotationOptionsControl1);
            this.Name = "WizardPageAnnotation";
            this.Controls.SetChildIndex(this.editorControl, 0);
            this.Controls.SetChildIndex(this.annotationOptionsControl1, 0);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
