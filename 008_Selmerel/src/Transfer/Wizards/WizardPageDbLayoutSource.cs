/*
 * Shows the source table's or SQL query's fields in SourceDatabaseFieldsEditorForTableCopy. If the
 * source already has fields, the editor is bound to it. Otherwise a layout build is flagged.
 * BuildLayout sets a progress message and then reads the schema, through SqlQueryLayoutBuider for
 * a SqlQueryLayout and through DbLayoutBuilder for a plain table. Both paths carry the user's
 * reader options over to the new layout before it replaces Setting.Source. The SQL path resolves
 * variables only for reading the schema and stores the original statement text.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Source Fields", Tooltip = "Review source table layout. You can refresh layout by clicking on the refresh icon", ImageName = "LayoutPage")]
    public class WizardPageDbLayoutSource : WizardPageDbLayout, ISourceLayoutPage
    {
        private IContainer components;

        public WizardPageDbLayoutSource()
        {
            InitializeComponent();
            FieldsEditor = new SourceDatabaseFieldsEditorForTableCopy();
        }


        /// <summary>
        /// Names the custom property under which this page's grid layout is kept, separate from the
        /// destination page's.
        /// </summary>
        protected override string LayoutCustomPropertyName => "GridLayoutDBSource";

        protected override void OnSettingChanged()
        {
            // The editor is bound only when there are fields to show. An empty source is left to
            // the build instead.
            if (Setting.Source.Fields.Count != 0)
            {
                ((SourceDatabaseFieldsEditorForTableCopy)FieldsEditor).Setting = Setting;
                FieldsEditor.CurrentInstance = Setting.Source;
            }
            else
            {
                IsLayoutBuildNeeded = true;
            }

            base.OnSettingChanged();
        }

        protected override void BuildLayout(DesignerContext context)
        {
            base.BuildLayout(context);

            if (Setting.Source is SqlQueryLayout)
            {
                // The SQL message takes no arguments. The table message names the source from
                // ShortDescriptionSource.
                SettingBuildingMessage = string.Format(Localizable.Strings.ReadingSQLSchemaToDetermineDataTypes);
            }
            else
            {
                SettingBuildingMessage = string.Format(Localizable.Strings.ReadingSchemaForTableP0, Setting.Source.ShortDescriptionSource);
            }
            if (Setting.Source is SqlQueryLayout)
            {
                BuildSqlLayout(context);
            }
            else
            {
                BuildTableLayout(context);
            }
        }

        /// <summary>
        /// Reads the schema of the table that the DbInfo's TableInfo names. The reader options are
        /// kept, so incremental read settings survive a rebuild.
        /// </summary>
        private void BuildTableLayout(DesignerContext context)
        {
            var layout = (DbLayout) Setting.Source;
            var readerOptions = layout.ReaderOptions;

            layout = (DbLayout)new DbLayoutBuilder(layout.DbInfo, layout.DbInfo.TableInfo).BuildRecordLayout(context, null, true);
            layout.ReaderOptions = readerOptions;

            Setting.Source = layout;
        }

        private void BuildSqlLayout(DesignerContext context)
        {
            var layout = (SqlQueryLayout) Setting.Source;
            var sqlQuery = layout.SqlStatement;
            var originalSqlQuery = sqlQuery;
            // The variables come from the static DesignerContext.DocumentContext, not from the
            // context argument.
            var dataObject = DesignerContext.DocumentContext.Variables;
            // The schema read needs concrete SQL, so parameters are resolved here, and the
            // resolved text is used only for Build.
            sqlQuery = ParameterContext.Resolve(sqlQuery, dataObject);
            var readerOptions = layout.ReaderOptions;
            
            layout = (SqlQueryLayout)new SqlQueryLayoutBuider(readerOptions.DbInfo, sqlQuery).Build(context);
            layout.ReaderOptions = readerOptions;
            // The unresolved statement is put back, so its parameters are resolved again with the
            // variables of each later run.
            layout.SqlStatement = originalSqlQuery;

            Setting.Source = layout;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
