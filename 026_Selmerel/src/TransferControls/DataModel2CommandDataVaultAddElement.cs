/*
 * Base for commands that add a single Data Vault field of one ScdFieldType to an entity table.
 * Enablement checks that the action's item data is an entity table whose rules permit that field
 * type. Exists reports whether the table already has a field of that type. Subclasses do the
 * addition through the shared Builder.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.DataVault;
using DataVaultModelBuilderOptions = Selmerel.Transfer.DataVault.DataVaultModelBuilderOptions;

namespace Selmerel.TransferControls
{
    public abstract class DataModel2CommandDataVaultAddElement: DataModelGeneralCommandBase
    {
        /// <summary>
        /// Builder is created only if Document is already a data model document when the command is
        /// constructed. Otherwise it stays null.
        /// </summary>
        protected DataModel2CommandDataVaultAddElement(ScdFieldType fieldType)
        {
            FieldType = fieldType;

            if (Document is DataModelDocument dataModel)
            {
                Builder = new DataVaultCommandEntityBuilder(dataModel);
            }
        }

        /// <summary>
        /// Each command gets its own default Data Vault builder options.
        /// </summary>
        protected DataVaultModelBuilderOptions Options { get;} = new ();
		
		private ScdFieldType FieldType { get; }

		protected DataVaultEntityBuilder Builder { get; }
        
        public override bool Enabled
        {
	        get
			{
				if (Action?.ItemData is not DataModelItemDataEntityTable table)
				{
					return false;
				}

				if (!table.CanAddElementOfType(FieldType))
				{
					return false;
				}
				return true;
			}
        }

		/// <summary>
		/// The popup is offered only while the table allows the type and does not yet have it.
		/// </summary>
		public override bool PopupEnabled => Enabled && !Exists();

		/// <summary>
		/// Returns true when any field of the table has this command's ScdFieldType. It returns
		/// false when the action is not an entity table.
		/// </summary>
		protected bool Exists()
		{
			if (Action?.ItemData is not DataModelItemDataEntityTable table)
			{
				return false;
			}
			return table.DbFields.Any(f => f.ScdFieldType == FieldType);
		}
	}
}
