/*
 * Wraps a DatabaseInfoControl as the details control of a data-source collection control, so that
 * table details are gathered along with the connection details. AddDetailsControl creates that
 * child and stores it in the inherited dbInfoControl field, and AddDelegates hooks the child's
 * DBInfoReplaced event to the inherited dBInfoReplaced handler. The public properties pass their
 * values through to the child. TestConnection adds a table-name requirement to the inherited
 * connection test.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A specialized control that collects database information as well as table information.
    /// </summary>
    public class DataSourceCollWithTableInfo : DataSourceCollectionControl
    {
        public DataSourceCollWithTableInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each pass-through property casts dbInfoControl, so that field must already hold the
        /// DatabaseInfoControl made in AddDetailsControl before any of them is used.
        /// </summary>
        public TableControlUsage TableControlUsage
        {
            get { return (dbInfoControl as DatabaseInfoControl).TableControlUsage; }
            set { (dbInfoControl as DatabaseInfoControl).TableControlUsage = value; }
        }

        public TableObjectTypes TableObjectTypes
        {
            get { return (dbInfoControl as DatabaseInfoControl).TableObjectTypes; }
            set { (dbInfoControl as DatabaseInfoControl).TableObjectTypes = value; }
        }

        public override List<DataProviderType> DataProviderTypeFilter
        {
            set
            {
                // The filter goes to the base as well as to the child, so both hold the same list.
                base.DataProviderTypeFilter = value;

                (dbInfoControl as DatabaseInfoControl).DataProviderTypeFilter = value;
            }
        }

        /// <summary>
        /// Only the setter is overridden here, so reading ShowSchema does not come from the child.
        /// </summary>
        public override bool ShowSchema
        {
            set { (dbInfoControl as DatabaseInfoControl).ShowSchema = value; }
        }

        public override bool ShowAdditionalAttributes
        {
            get { return (dbInfoControl as DatabaseInfoControl).ShowAdditionalAttributes; }
            set { (dbInfoControl as DatabaseInfoControl).ShowAdditionalAttributes = value; }
        }

        public override bool DisableProviderTypeCombo
        {
            get { return (dbInfoControl as DatabaseInfoControl).DisableProviderTypeCombo; }
            set { (dbInfoControl as DatabaseInfoControl).DisableProviderTypeCombo = value; }
        }

        protected override void AddDetailsControl()
        {
            // The child fills this control and starts with TableControlUsage set to PickExisting,
            // which callers can change through the TableControlUsage property.
            dbInfoControl = new DatabaseInfoControl();

            (dbInfoControl as DatabaseInfoControl).DisableProviderTypeCombo = false;
            (dbInfoControl as DatabaseInfoControl).Dock = System.Windows.Forms.DockStyle.Fill;
            (dbInfoControl as DatabaseInfoControl).Location = new System.Drawing.Point(0, 0);
            (dbInfoControl as DatabaseInfoControl).Name = "databaseInfoControl";
            (dbInfoControl as DatabaseInfoControl).Size = new System.Drawing.Size(451, 432);
            (dbInfoControl as DatabaseInfoControl).TabIndex = 0;
            (dbInfoControl as DatabaseInfoControl).TableControlUsage = TableControlUsage.PickExisting;
        }

        protected override void AddDelegates()
        {
            (dbInfoControl as DatabaseInfoControl).DBInfoReplaced += dBInfoReplaced;
        }

        public override bool TestConnection(out string messages, bool checkForDatabase = false)
        {
            // The base test runs with checkForDatabase false whatever the caller passed; success
            // then also needs a non-empty table name.
            bool result = base.TestConnection(out messages, false);
            // A null CurrentInstance counts as missing table information.
            var tableInfoOK = !string.IsNullOrEmpty(CurrentInstance?.DatabaseInfo.TableInfo.Name);
            if (!tableInfoOK)
                messages += Localizable.Strings.nNoTableInformationIsProvided;
            // Both checks run whatever the first outcome, so messages can hold the base failures
            // followed by the missing-table text.
            return result && tableInfoOK;
        }

        /// <summary>
        /// The child takes a disable flag, so yes is inverted before it is set.
        /// </summary>
        protected override void EnableConnectionInfoControl(bool yes)
        {
            (dbInfoControl as DatabaseInfoControl).DisableConnectionInfo = !yes;
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose, not during finalization, while
            // base disposal runs in either case.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DataSourceCollWithTableInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DataSourceCollWithTableInfo";
            this.Size = new System.Drawing.Size(492, 445);
            this.ResumeLayout(false);
        }
    }
}
