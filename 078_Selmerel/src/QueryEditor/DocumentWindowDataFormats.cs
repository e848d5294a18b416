/*
 * Shows and edits the Formats system file in a document window filled by a single formats
 * maintenance control. Persistence comes from FormatsPersister, and a new empty file starts as a
 * Formats object. Whenever the base window's current instance changes, the handler passes it to
 * the control. Each timer tick runs the base tick first and then refreshes the control's grid.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using IObjectPersister = Selmerel.Persistence.IObjectPersister;
using EventArgs = System.EventArgs;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Selmerel.QueryEditor
{
    public class DocumentWindowDataFormats : Selmerel.IDE.DocumentWindowPersistableSystemFile
    {
        private IContainer components;
        private FormatsMaintenanceControl formatsMaintenanceControl;

        public DocumentWindowDataFormats()
        {
            InitializeComponent();
            FileTypes = FileTypes.Formats;
            FileType = Localizable.Strings.FormatFile;
            // Subscribing here keeps the control bound to whichever Formats object the window
            // loads or creates later.
            CurrentInstanceChanged += DocumentWindowFormat_CurrentInstanceChanged;
        }

        protected override string SystemFilePath => UserOptions.Instance.GetSystemFilePath();

        protected override string SystemFileName => Localizable.Strings.Formats;

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            // The grid is refreshed only after base tick processing has finished, once per tick.
            formatsMaintenanceControl.UpdateGrid();
        }

        private void DocumentWindowFormat_CurrentInstanceChanged(object sender, EventArgs e)
        {
            // The cast through object is checked at run time, so an instance that is not a Formats
            // throws InvalidCastException here.
            formatsMaintenanceControl.CurrentInstance = (Formats)(object)CurrentInstance;
        }

        protected override IObjectPersister CreatePersister() => new FormatsPersister();
        protected override IPersistable CreateNewObject() => new Formats();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            formatsMaintenanceControl = new Selmerel.TransferControls.FormatsMaintenanceControl();
            SuspendLayout();

            // formatsMaintenanceControl
            formatsMaintenanceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            formatsMaintenanceControl.Location = new Point(0, 0);
            formatsMaintenanceControl.Name = "scheduleFileControl";
            formatsMaintenanceControl.Size = new Size(618, 459);
            formatsMaintenanceControl.TabIndex = 0;

            // DocumentWindowDataFormats
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(formatsMaintenanceControl);
            Name = "DocumentWindowDataFormats";
            Size = new Size(618, 459);
            ResumeLayout(false);
        }
    }
}
