using System.ComponentModel.Design;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts the current mapping to a Sql Query mapping, 
    /// making any changes needed or requested
    /// </summary>
    public class CommandConvertToSQLMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandConvertToSQLMapping()
        {
            Descriptor = Localizable.Commands.CommandConvertToSQLMapping;

            ToolbarImage = MenuImage =
                IconManager.GetImage(Localizable.Images.SqlMap16);
        }

        /// <summary>
        /// Determines the availability in the popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Popup also requires the base conditions on top of the type check.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is SqlStatementMapper); }
        }

        /// <summary>
        /// Determines the availability in the toolbars
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Converting needs an existing mapper that is not already an SQL statement map.
                return MapViewManager.CurrentMapper != null
                    && !(MapViewManager.CurrentMapper is SqlStatementMapper);
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Replaces the current mapper with an SQL statement mapper.
            ConvertMap(typeof(SqlStatementMapper));
        }
    }
}
