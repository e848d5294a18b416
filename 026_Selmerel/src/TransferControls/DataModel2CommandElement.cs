/*
 * Defines context commands that act on the selected elements of one table in the data model. The
 * menu or toolbar sets Table and Elements when it creates each command. Before a command shows,
 * the toggle command checks that exactly one item is selected, that no selected element is a
 * foreign-key field and that the table is not a date-time dimension. Only then does it pass the
 * element names to the document.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    public abstract class DataModel2CommandElementBase : DataModel2CommandBase
    {
        public IFlowItemData Table { get; init; }

        public List<IMetaElementWithKey> Elements { get; init; }
    }

    public class DataModel2TogglePrimaryKey : DataModel2CommandElementBase
    {
        public DataModel2TogglePrimaryKey()
        {
            IsCheckable = true;
            Descriptor = Localization.Localizable.Commands.DatamodelPrimaryKeyKey;
        }

        /// <summary>
        /// The command shows as checked only when every selected element is already a primary key.
        /// With an empty Elements list, TrueForAll returns true.
        /// </summary>
        public override bool Checked => Elements.TrueForAll(o => o.IsPrimaryKey);

        public override bool PopupEnabled
        {
            get
            {
                if (!base.PopupEnabled)
                {
                    return false;
                }

                // In the browser tree the selection is counted from Elements, and anywhere else
                // from SelectedNodes. Either way exactly one item is required, so selecting two
                // elements in the tree disables the command.
                var isBrowserTreeSelection = ContextControl is DataModelBrowserTreeGeneralWPF
                    ? Elements.Count == 1
                    : SelectedNodes.Length == 1;

                if (!isBrowserTreeSelection)
                {
                    return false;
                }

                // Any selected layout field flagged as a foreign key blocks the toggle.
                if (Elements.Any(elt => elt is DbLayoutFieldBase { IsForeignKey: true }))
                {
                    return false;
                }

                return Table is not IDateTimeDimension;
            }
        }

        /// <summary>
        /// Enabled repeats the popup checks, so the toolbar and the context menu agree.
        /// </summary>
        public override bool Enabled => base.Enabled && PopupEnabled;

        protected override void Perform()
        {
            if (DataModelDocumentBase is DataModelDocument dataModelDocument)
            {
                // Only a DataModelDocument can toggle keys, so other document kinds make the
                // command do nothing. The table is identified by its name and the elements by
                // their names.
                dataModelDocument.TogglePrimaryKey(Table.Name, Elements.Select(item => item.Name));
            }
        }
    }

    public class DataModel2ModifyElement : DataModel2CommandElementBase
    {
        public DataModel2ModifyElement()
        {
            Descriptor = Localization.Localizable.Commands.FlowCommandTreeNodeModifyElement;
        }

        protected override void Perform()
        {
        }
    }
}
