/*
 * Shows a read-only SQL preview for a transfer setting. Assigning CurrentInstance clones the
 * value, verifies it and fills the editor with SQL built from a QueryLayout or DbLayout source. A
 * Core.CPException raised in these steps puts its message in the editor with highlighting off. The
 * toolbar gets refresh and copy links from QueryPreviewToolbarBuilder, and their enabled state is
 * refreshed on each tick of the shared Timer until the control loses its parent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public partial class QueryPreview: BaseUserControl
    {
        public const string DockableWindowName = "SQLPreview";
        
        public QueryPreview()
        {
            InitializeComponent();
            BuildToolbar(IdeManager.Instance);
            sqlEditorForSQLPreview.ReadOnly = true;

            // This handler is removed in QueryPreview_ParentChanged once Parent becomes null, so a
            // detached preview stops refreshing its command links.
            Timer.Tick += IdeManager_TimerTick;
            ParentChanged += QueryPreview_ParentChanged;
        }

        public bool RefreshEnabled { get; private set; }

        private TransferSetting _CurrentInstance;

        public TransferSetting CurrentInstance
        {
            get
            {
                return _CurrentInstance;
            }

            set
            {
                try
                {
                    TransferPersister c = new TransferPersister();
                    // The clone takes the changes made later, such as fields added in
                    // PopulateQueryLayoutPreview, so the caller's object is left as it was.
                    _CurrentInstance = c.CloneObject(value);

                    // Verify and PopulatePreview read the CurrentInstance getter, which returns
                    // the clone stored above, so both must run before the finally block clears it.
                    Verify(_CurrentInstance);

                    PopulatePreview();
                }
                catch (Core.CPException ex)
                {
                    sqlEditorForSQLPreview.ShowSyntaxHighlighting = false;
                    sqlEditorForSQLPreview.Text = ex.Message;
                }
                finally
                {
                    // This runs on success as well, so reading CurrentInstance after an assignment
                    // returns null, not the value that was set.
                    _CurrentInstance = null;
                }
            }
        }

        private void QueryPreview_ParentChanged(object sender, EventArgs e)
        {
            if (Parent == null)
            {
                Timer.Tick -= IdeManager_TimerTick;
            }
        }

        private void IdeManager_TimerTick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolbarPreview.CommandLinks);
        }

        private void Verify(TransferSetting setting)
        {
            // Only QueryLayout and DbLayout sources are checked; a source of any other type passes
            // unverified, and PopulatePreview then leaves the editor text unchanged.
            if (CurrentInstance.Source is QueryLayout)
            {
                SettingVerificationContext context = new SettingVerificationContext();
                setting.Verify(context, -1, ContextType.Setting);

                if (context.Errors.Count > 0)
                {
                    // Only the first error is reported, even when the context holds several.
                    throw new TransferException(context.Errors[0].Message, null);
                }
            }
            else if (CurrentInstance.Source is DbLayout)
            {
                LayoutVerificationContext context = new LayoutVerificationContext(CurrentInstance.Source);
                CurrentInstance.Source.Verify(context, -1, ContextType.SourceRecord);

                if (context.Errors.Count > 0)
                {
                    throw new TransferException(context.Errors[0].Message, null);
                }
            }
        }

        protected virtual void BuildToolbar(IIdeManager value)
        {
            var builder = new QueryPreviewToolbarBuilder();
            builder.BuildPreviewToolbar(toolbarPreview);
        }

        private void PopulatePreview()
        {
            if (CurrentInstance.Source is QueryLayout)
            {
                PopulateQueryLayoutPreview();
            }
            else if (CurrentInstance.Source is DbLayout)
            {
                PopulateDbLayoutPreview();
            }
        }

        private void PopulateDbLayoutPreview()
        {
            try
            {
                var layout = CurrentInstance.Source as DbLayout;

                sqlEditorForSQLPreview.ShowSyntaxHighlighting = true;
                sqlEditorForSQLPreview.Text = layout.GetSql();
            }
            catch (Core.CPException ex)
            {
                sqlEditorForSQLPreview.ShowSyntaxHighlighting = false;
                sqlEditorForSQLPreview.Text = ex.Message;
            }
        }

        private void PopulateQueryLayoutPreview()
        {
            QueryLayout layout = CurrentInstance.Source as QueryLayout;

            var sourcePaths = CurrentInstance.Mapper.GetSourcePaths();

            // With no mapped source paths, fields are generated for the whole source object;
            // otherwise only the mapped paths are processed. Both change the cloned layout before
            // its SQL is built.
            if (sourcePaths.Length == 0)
            {
                layout.Fields.AddRange(layout.BuildFieldsForSourceObject().ToArray());
            }
            else
            {
                layout.ProcessSourcePaths(sourcePaths);
            }

            // Only SQL generation is guarded here, so a CPException from building fields reaches
            // the catch block in the CurrentInstance setter.
            try
            {
                sqlEditorForSQLPreview.ShowSyntaxHighlighting = true;
                sqlEditorForSQLPreview.Text = layout.GetRuleQuerySql();
            }
            catch (Core.CPException ex)
            {
                sqlEditorForSQLPreview.ShowSyntaxHighlighting = false;
                ShowMessage(ex);
            }
        }

        private void ShowMessage(Exception e)
        {
            sqlEditorForSQLPreview.Text = e.Message;
        }

        /// <summary>
        /// Callers can fill the preview directly with this method or SetErrorText, without going
        /// through CurrentInstance.
        /// </summary>
        public void SetSqlText(string sql)
        {
            sqlEditorForSQLPreview.ShowSyntaxHighlighting = true;
            sqlEditorForSQLPreview.Text = sql;
        }

        public void SetErrorText(Exception ex)
        {
            sqlEditorForSQLPreview.ShowSyntaxHighlighting = false;
            ShowMessage(ex);
        }

        internal void CopyToClipboard()
        {
            // Everything is selected first, so the copy takes the whole text whatever the user has
            // selected.
            sqlEditorForSQLPreview.SelectAll();
            sqlEditorForSQLPreview.Copy();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the ";" set in the designer with the localized terminator.
            sqlEditorForSQLPreview.BatchTerminatorToken = Localizable.Controls.QueryPreview_sqlEditorForSQLPreview_BatchTerminatorToken;
        }
    }
}
