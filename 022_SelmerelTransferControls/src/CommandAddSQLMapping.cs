using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Adds a new Sql Query mapping in an empty area
    /// and switches any other map to Sql Query mapping
    /// </summary>
    public class CommandAddSQLMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandAddSQLMapping()
        {
            Descriptor = Localizable.Commands.CommandAddSQLMapping;

            MenuImage = ToolbarImage =
                IconManager.GetImage(Localizable.Images.SqlMap16);
        }

        /// <summary>
        /// Determines the availability in popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Hidden when the current map is already an SQL statement map.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is SqlStatementMapper); }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Adds an SQL statement map, or converts the current map to one.
            AddNewMapping(typeof(SqlStatementMapper));
        }
    }
}
