/*
 * Shows a transfer setting's SQL, read-only, in an embedded editor, or shows an error message in
 * its place when verification or generation fails. SetCurrentInstance passes the setting through
 * CloneObject, verifies the result and fills the editor from its source layout. That result is the
 * current instance only for the length of the call. Query layouts get rule-query SQL built from
 * the mapper's source paths, and database layouts get their own SQL. Callers can also push SQL or
 * an error directly, and a timer refreshes the preview toolbar's enabled commands.
 */
using System;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.TransferControls
{
    public partial class QueryPreviewWPF : BaseUserControlWPF
    {
        #region Constructors

        public const string DockableWindowName = "SQLPreview";
        /// <summary>
        /// This field is set only while SetCurrentInstance runs and is reset to null when it ends,
        /// so GetCurrentInstance returns null outside that call.
        /// </summary>
        private TransferSetting _CurrentInstance;

        public QueryPreviewWPF()
        {
            InitializeComponent();
            BuildToolbar();
            sqlEditorForSQLPreview.ReadOnly = true;

            // Timer comes from the base control; on each tick the preview toolbar's commands are
            // re-evaluated.
            Timer.Tick += IdeManager_TimerTick;
        }

        public TransferSetting GetCurrentInstance()
        {
            return _CurrentInstance;
        }

        /// <summary>
        /// The field changes made in PopulateQueryLayoutPreview apply to the object returned by
        /// CloneObject. Any CPException from cloning, verifying or generating is shown as plain
        /// text with highlighting turned off.
        /// </summary>
        public void SetCurrentInstance(TransferSetting value)
        {
            try
            {
                var persister = new TransferPersister();
                _CurrentInstance = persister.CloneObject(value);
                Verify(_CurrentInstance);

                PopulatePreview();
            }
            catch (CPException exc)
            {
                sqlEditorForSQLPreview.ShowSyntaxHighlighting = false;
                sqlEditorForSQLPreview.Text = exc.Message;
            }
            finally
            {
                // Clearing in finally means the setting is dropped after every call, whether it
                // succeeded, failed with a CPException or threw something else.
                _CurrentInstance = null;
            }
        }

        #endregion

        #region Methods

        protected virtual void BuildToolbar()
        {
            var builder = new QueryPreviewToolbarBuilder();
            builder.BuildPreviewToolbar(toolbarPreview);
            toolbarPreview.Refresh();
            toolbarPreview.Visible = true;
        }

        private void IdeManager_TimerTick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolbarPreview.CommandLinks);
        }

        /// <summary>
        /// For a QueryLayout the whole setting is verified; for a DbLayout only the source layout
        /// is. Any other source type is not verified. Errors become a TransferException that
        /// carries only the first error's message.
        /// </summary>
        private void Verify(TransferSetting setting)
        {
            if (GetCurrentInstance().Source is QueryLayout)
            {
                var context = new SettingVerificationContext();
                setting.Verify(context, -1, ContextType.Setting);

                if(context.Errors.Count > 0)
                {
                    throw new TransferException(context.Errors[0].Message);
                }
            }
            else if (GetCurrentInstance().Source is DbLayout)
            {
                var context = new LayoutVerificationContext(GetCurrentInstance().Source);
                GetCurrentInstance().Source.Verify(context, -1, ContextType.SourceRecord);

                if (context.Errors.Count > 0)
                {
                    throw new TransferException(context.Errors[0].Message);
                }
            }
        }

        /// <summary>
        /// A source of any other type leaves the editor text as it was.
        /// </summary>
        private void PopulatePreview()
        {
            if (GetCurrentInstance().Source is QueryLayout)
            {
                PopulateQueryLayoutPreview();
            }
            else if (GetCurrentInstance().Source is DbLayout)
            {
                PopulateDbLayoutPreview();
            }
        }

        /// <summary>
        /// Errors from GetSql are caught here and shown as plain text, so they never reach the
        /// handler in SetCurrentInstance.
        /// </summary>
        private void PopulateDbLayoutPreview()
        {
            try
            {
                var dbLayout = GetCurrentInstance().Source as DbLayout;

                sqlEditorForSQLPreview.ShowSyntaxHighlighting = true;
                sqlEditorForSQLPreview.Text = dbLayout.GetSql();
            }
            catch (CPException exc)
            {
                sqlEditorForSQLPreview.ShowSyntaxHighlighting = false;
                sqlEditorForSQLPreview.Text = exc.Message;
            }
        }

        private void PopulateQueryLayoutPreview()
        {
            var layout = GetCurrentInstance().Source as QueryLayout;

            // With no mapped source paths, every field built for the source object is added to the
            // layout; otherwise the layout processes only the mapped paths. This step sits outside
            // the try, so its CPException is handled by SetCurrentInstance.
            var paths = GetCurrentInstance().Mapper.GetSourcePaths();
            if (paths.Length == 0)
                layout.Fields.AddRange(layout.BuildFieldsForSourceObject().ToArray());
            else
                layout.ProcessSourcePaths(paths);

            try
            {
                //query generation could generate errors
                sqlEditorForSQLPreview.ShowSyntaxHighlighting = true;
                // Highlighting is turned on before generating, so the catch has to turn it off
                // again before showing the message.
                sqlEditorForSQLPreview.Text = layout.GetRuleQuerySql();
            }
            catch (CPException exc)
            {
                sqlEditorForSQLPreview.ShowSyntaxHighlighting = false;
                ShowMessage(exc);
            }
        }

        private void ShowMessage(Exception e)
        {
            sqlEditorForSQLPreview.Text = e.Message;
        }


        /// <summary>
        /// Lets callers show SQL produced elsewhere without going through SetCurrentInstance.
        /// </summary>
        public void SetSqlText(string sql)
        {
            sqlEditorForSQLPreview.ShowSyntaxHighlighting = true;
            sqlEditorForSQLPreview.Text = sql;
        }

        /// <summary>
        /// The error counterpart of SetSqlText: only the exception's message is shown, with
        /// highlighting off.
        /// </summary>
        public void SetErrorText(Exception ex)
        {
            sqlEditorForSQLPreview.ShowSyntaxHighlighting = false;
            ShowMessage(ex);
        }

        /// <summary>
        /// Selecting everything first means the full SQL is copied whatever the user had selected,
        /// and all the text stays selected afterwards.
        /// </summary>
        internal void CopyToClipboard()
        {
            sqlEditorForSQLPreview.SelectAll();
            sqlEditorForSQLPreview.Copy();
        }

        #endregion

        #region Localization

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // The batch terminator token is a localized string, so it is reapplied along with the
            // other strings.
            sqlEditorForSQLPreview.BatchTerminatorToken = Localizable.Controls.QueryPreview_sqlEditorForSQLPreview_BatchTerminatorToken;
        }

        #endregion
    }
}
