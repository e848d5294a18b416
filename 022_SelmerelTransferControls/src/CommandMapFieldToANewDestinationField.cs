/*
 * Creates a new destination field modelled on the selected source element and maps the source to
 * it with a direct field mapper in the selected mapping set. The popup entry is offered only when
 * the destination is not a tree layout and a mapping set and a source element are selected. A
 * database destination must also have its writer options set to create a new table. Perform builds
 * the field, makes its name unique, appends it to the destination layout, adds the new mapper and
 * selects it; any exception is shown to the user in an error box.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Creates map to a new destination field
    /// </summary>
    public class CommandMapFieldToANewDestinationField : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandMapFieldToANewDestinationField()
        {
            Descriptor = Localizable.Commands.CommandMapFieldToANewDestinationField;
            ToolbarImage = IconManager.GetImage(Localizable.Images.RuleElement16, ImageMode.Toolbar);

        }

        /// <summary>
        /// Determines subcommand availability for context menus
        /// </summary>
        public override bool PopupEnabled
        {
            get
            {
                TransferSetting setting = (IdeManager.SelectedDocument as ITransferWindow).Setting;

                if (setting == null || setting.Destination.IsTreeLayout)
                    return false;

                // For a database destination, the command stays hidden unless the writer options
                // ask for a new table to be created.
                if (setting.Destination.RecordType == RecordType.Database && !((DbWriterOptionsWithTable)((DbLayout)setting.Destination).WriterOptions).CreateNewTable)
                    return false;

                if (setting.Mapper.SelectedMappingSet != null
                    && MapEditor.SelectedSourcePath != null)
                {
                    return MapEditor.SelectedSourcePath.IsElement;
                }

                return false;
            }
        }

        /// <summary>
        /// Runs the selected sub command
        /// </summary>
        protected override void Perform()
        {
            try
            {
                TransferSetting setting = (IdeManager.SelectedDocument as ITransferWindow).Setting;

                BaseField field = LayoutConverter.CreateField(MapEditor.SelectedSourcePath.MetaElement, setting.Destination.RecordType, true);

                // The name is made unique first, because ColumnName below and the destination path
                // both take their value from field.Name.
                setting.Destination.AssignUniqueFieldName(field);

                if (field is DbLayoutField)
                {
                    ((DbLayoutField)field).ColumnName = field.Name;
                }

                setting.Destination.Fields.Add(field);

                // Lengths and positions are recomputed only after the field is added to Fields, so
                // the new field is included in the calculation.
                if (setting.Destination is FixedLayout)
                {
                    LayoutConverter.SetLengthsAndPositions((FixedLayout)setting.Destination);
                }

                ObjectPath srcPath = MapEditor.SelectedSourcePath;
                ObjectPath destPath = new ObjectPath(setting.Destination.Meta, field.Name);

                DirectFieldMapper newMapper = new DirectFieldMapper(srcPath, destPath);

                //Provider change after binding
                if (field is DbLayoutField && ((DbLayout)setting.Destination).WriterOptions.DbInfo != null)
                    ((DbLayout)setting.Destination).WriterOptions.DbInfo.GetProvider().ChangeProvider((DbLayoutField)field, null);

                setting.Mapper.SelectedMappingSet.FieldMappers.Add(newMapper);

                RecordMappingSet mappingSet = MapViewManager.CurrentMappingSet;
                // The replaced notification is raised first, and only then is the new mapper made
                // current, so the selection lands on it.
                MapViewManager.RaiseRecordMapperReplaced();
                MapViewManager.CurrentMapper = newMapper;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(Form, ex);
            }
        }
    }
}
