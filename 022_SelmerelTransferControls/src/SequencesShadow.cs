/*
 * Exposes the control numbers and database connection of an EdiSequenceObjects instance as
 * editable properties. Each value is kept in a local field, and every change is written straight
 * through to the wrapped object. The DbInfo property is tied to DbInfoEditor, which opens a modal
 * connection dialog when a property grid edits it. That dialog is seeded from the current value or
 * the stored "Lookup" default, and a confirmed choice becomes the new value and also replaces that
 * default.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Persistence;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class SequencesShadow
    {
        public SequencesShadow(EdiSequenceObjects sequenceObjects)
        {
            // The reference must be stored before the property assignments below because each
            // setter writes back to it, so those assignments also hand the wrapped object's own
            // values back to it.
            this.sequenceObjects = sequenceObjects;
            // DbInfo is assigned to the field directly, so its setter's write-back does not run
            // here.
            _DbInfo = sequenceObjects.DbInfo;
            InterchangeControlNumber = sequenceObjects.InterchangeControlNumber;
            FunctionalGroupControlNumber = sequenceObjects.FunctionalGroupControlNumebr;
            TransactionSetControlNumber = sequenceObjects.TransactionSetControlNumber;
        }

        private EdiSequenceObjects sequenceObjects;

        private DatabaseInfo _DbInfo;
        /// <summary>
        /// Property grids use this attribute to open DbInfoEditor's dialog instead of editing the
        /// value inline.
        /// </summary>
        [Editor(typeof (DbInfoEditor), typeof (UITypeEditor))]
        public DatabaseInfo DbInfo
        {
            get { return this._DbInfo; }
            set
            {
                this._DbInfo = value;
                this.sequenceObjects.DbInfo = value;
            }
        }

        private string _InterchangeControlNumber;
        public string InterchangeControlNumber
        {
            get { return this._InterchangeControlNumber; }
            set
            {
                this._InterchangeControlNumber = value;
                this.sequenceObjects.InterchangeControlNumber = value;
            }
        }

        private string _FunctionalGroupControlNumber;
        public string FunctionalGroupControlNumber
        {
            get { return this._FunctionalGroupControlNumber; }
            set
            {
                this._FunctionalGroupControlNumber = value;
                this.sequenceObjects.FunctionalGroupControlNumebr = value;
            }
        }

        private string _TransactionSetControlNumber;
        public string TransactionSetControlNumber
        {
            get { return this._TransactionSetControlNumber; }
            set
            {
                this._TransactionSetControlNumber = value;
                this.sequenceObjects.TransactionSetControlNumber = value;
            }
        }
    }

    /// <summary>
    /// Modal editor for DatabaseInfo values; if no editor service is available or the dialog is not
    /// confirmed, it returns the value it was given unchanged.
    /// </summary>
    class DbInfoEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (editorService != null)
            {
                FormConnectionColl connForm = new FormConnectionColl();
                connForm.DataProviderTypeFilter = Common.GetFilterForSupportedProviders();
                connForm.MruTag = DefaultManager.ConnectionMru;
                connForm.LoadRecentItems();
                connForm.AskForDatabaseName = true;
                connForm.ShowSchema = true;
                connForm.StartPosition = FormStartPosition.CenterParent;
                connForm.TestConnectionBeforeClosing = false;

                DataSource dataSource = null;

                // The dialog is seeded from the value being edited, else from the stored "Lookup"
                // default, else from an empty data source, so it always has an instance to show.
                var dInfo = value as DatabaseInfo;
                if (dInfo == null)
                {
                    var dbInfo = DefaultManager.GetDefaultDbInfo("Lookup");
                    if (dbInfo != null)
                        dataSource = new DataSource(dbInfo);   
                }
                else
                {
                    dataSource = new DataSource(dInfo);
                }

                if (dataSource == null)
                    dataSource = new DataSource();

                connForm.CurrentInstance = dataSource;

                // Only an OK result changes anything: the selection is saved as the new "Lookup"
                // default, so a later edit of an empty value starts from it, and a new
                // DatabaseInfo built from the selection is returned.
                if (editorService.ShowDialog(connForm) == DialogResult.OK)
                {
                    DefaultManager.SetDefaultDbInfo("Lookup", connForm.CurrentInstance.DatabaseInfo);
                    return new DatabaseInfo(connForm.CurrentInstance.DatabaseInfo);
                }
            }

            return value;
        }
    }
}
