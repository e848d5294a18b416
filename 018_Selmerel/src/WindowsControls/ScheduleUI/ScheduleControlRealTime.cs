/*
 * Hosts one real-time job schedule control and passes the base class's schedule to it when the
 * view is refreshed. The constructor builds and places that child in InitializeComponent, so it
 * exists before RefreshView assigns to it.
 */
using System.ComponentModel;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class ScheduleControlRealTime : BaseScheduleControl
    {
        private IContainer components;

        private RealTimeJobScheduleControl realTimeJobScheduleControl;

        public ScheduleControlRealTime()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            // Hands the inherited schedule straight to the child, which does the display.
            realTimeJobScheduleControl.Schedule = base.Schedule;
        }

        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose, then the base finishes
            // cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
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
            this.realTimeJobScheduleControl = new Selmerel.WindowsControls.ScheduleUI.RealTimeJobScheduleControl();
            this.SuspendLayout();
            // 
            // realTimeJobScheduleControl1
            // 
            this.realTimeJobScheduleControl.AllowSkinning = true;
            this.realTimeJobScheduleControl.BackColor = System.Drawing.SystemColors.Window;
            this.realTimeJobScheduleControl.Location = new System.Drawing.Point(4, 4);
            this.realTimeJobScheduleControl.Name = "realTimeJobScheduleControl1";
            this.realTimeJobScheduleControl.Size = new System.Drawing.Size(421, 251);
            this.realTimeJobScheduleControl.TabIndex = 0;
            // 
            // ScheduleControlRealTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.realTimeJobScheduleControl);
            this.Name = "ScheduleControlRealTime";
            this.Size = new System.Drawing.Size(588, 354);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
