/*
 * Defines three data model commands: one forward-engineers the model asynchronously, and two link
 * the first selected element of a table to a date or a time dimension. The two dimension commands
 * follow one pattern. Enabled rules out a missing table, a table that is itself a date or time
 * dimension, and a missing document, then asks the DataModelDocument whether the relationship can
 * be built. PopupEnabled mirrors Enabled. Perform passes the table name, a one-item list holding
 * the first element's name, the diagram view name and a localized label to the matching Create
 * method.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuaneniaSoftware.ComponentModel;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandForwardEngineer : DwCommandModelGeneratorBase
    {
        public DataModel2CommandForwardEngineer()
        {
            Descriptor = Localizable.Commands.DatamodelCommandForwardEngineerModel;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ForwardEngineer);

            // Flags the command as asynchronous, matching the PerformAsync override below.
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            // The schema diff is applied only when verification passes; otherwise the verification
            // results are shown and the method returns without applying anything.
            if (!await VerifyModel())
            {
	            await ShowVerifications();
	            return;
            }
            
            PerformApplySchemaDiff();
        }
    }


    public class DataModel2ElementReplaceWithDateDimRelationship : DataModel2CommandElementBase
    {
        public DataModel2ElementReplaceWithDateDimRelationship()
        {
            Descriptor = Localizable.Commands.DataModelElementReplaceWithDateDimRelationship;
        }

        public override bool Enabled
        {
            get
            {
                // A table that is already a date or time dimension never offers this command, and
                // the null check on the document here also guards the cast below.
                if (Table == null || Table is DataModelItemDataDateDimension || Table is DataModelItemDataTimeDimension || DataModelDocumentBase == null)
                {
                    return false;
                }

                // Only Elements[0] is considered; a null first element sends a null name to the
                // check.
                return ((DataModelDocument)DataModelDocumentBase).CanCreateDateDimRelationship(Table.Name, Elements[0]?.Name);
            }
        }
        
        public override bool PopupEnabled => Enabled;

        protected override void Perform()
        {
            ((DataModelDocument)DataModelDocumentBase)?.CreateDateDimRelationship(Table.Name, new List<string> { Elements[0]?.Name }, DiagramView.Name, Localizable.Strings.ConnectToDateDimension);
        }
    }

    public class DataModel2ElementReplaceWithTimeDimRelationship : DataModel2CommandElementBase
    {
        public DataModel2ElementReplaceWithTimeDimRelationship()
        {
            Descriptor = Localizable.Commands.DataModelElementReplaceWithTimeDimRelationship;
        }

        public override bool Enabled
        {
            get
            {
                if (Table == null || Table is DataModelItemDataDateDimension || Table is DataModelItemDataTimeDimension || DataModelDocumentBase == null)
                {
                    return false;
                }

                // Same rules as the date variant, but asks whether a time dimension relationship
                // is possible for the first element.
                return ((DataModelDocument)DataModelDocumentBase).CanCreateTimeDimRelationship(Table.Name, Elements[0]?.Name);
            }
        }

        public override bool PopupEnabled => Enabled;

        protected override void Perform()
        {
			((DataModelDocument)DataModelDocumentBase).CreateTimeDimRelationship(Table.Name, new List<string> { Elements[0]?.Name }, DiagramView.Name, Localizable.Strings.ConnectToTimeDimension);
        }
    }
}
