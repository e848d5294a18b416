/*
 * Edits which job manager event types the item reacts to, using a checked list box bound to the
 * flags of JobManagerEventTypes. RefreshView turns the stored EventTypes into a
 * JobManagerEventTypes value for the list while _ModifiedByRefresh is set. Each user check change
 * writes the list's combined value back to the item.
 */
using System;
using System.Windows.Forms;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Control UI for editing an Selmerel Data event control.
    /// </summary>
    public class JobManagerEditor : BaseDataFlowItemEditorControl
    {
        #region Constructors

        public JobManagerEditor()
        {
            InitializeComponent();
        }
        #endregion

        #region Control Properties

        private DataflowItemDataEventJobManager CurrentInstance
        {
            get { return (DataflowItemDataEventJobManager)Action; }
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            // Enum.ToObject boxes the stored value as a JobManagerEventTypes, so the list box
            // receives a typed flags value rather than a bare number.
            flagEnumListBox.EnumValue = (Enum)Enum.ToObject(typeof(JobManagerEventTypes), CurrentInstance.EventTypes);

            _ModifiedByRefresh = false;
        }
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            label1 = new Label();
            flagEnumListBox = new FlagEnumListBox();
            panel1 = new Panel();
            SuspendLayout();
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(4, 15);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(94, 31);
            label1.TabIndex = 0;
            label1.Text = "Pick Event Types:";
            // 
            // flagEnumListBox
            // 
            flagEnumListBox.BackColor = System.Drawing.SystemColors.Window;
            flagEnumListBox.CheckOnClick = true;
            flagEnumListBox.FormattingEnabled = true;
            flagEnumListBox.Location = new System.Drawing.Point(104, 15);
            flagEnumListBox.Name = "flagEnumListBox";
            flagEnumListBox.Size = new System.Drawing.Size(196, 124);
            flagEnumListBox.TabIndex = 4;
            flagEnumListBox.ItemCheck += new ItemCheckEventHandler(flagEnumListBox_ItemCheck);
            // 
            // panel1
            // 
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(574, 428);
            panel1.TabIndex = 5;
            // 
            // JobManagerEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            panel1.Controls.Add(flagEnumListBox);
            panel1.Controls.Add(label1);
            Controls.Add(panel1);
            Margin = new Padding(4, 4, 4, 4);
            Name = "JobManagerEditor";
            Size = new System.Drawing.Size(574, 428);
            ResumeLayout(false);
        }

        #endregion

        #region Event Handlers

        private void flagEnumListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Checks that RefreshView makes when setting EnumValue return here, so loading does
            // not write back to the item.
            if (_ModifiedByRefresh)
            {
                return;
            }

            var dummy = flagEnumListBox.CheckedItems;

            // The list's combined flags are cast to JobManagerEventTypes and stored on the item.
            CurrentInstance.EventTypes = (JobManagerEventTypes)flagEnumListBox.EnumValue;
        }
        #endregion

        /// <summary>
        /// Only the prompt label needs a localized text; the list items come from the enum.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Text = Localizable.Controls.JobManagerEditor_label1_Text;
        }

        private FlagEnumListBox flagEnumListBox;
        private Panel panel1;
        private Label label1;
    }
}
