using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Event handler for database selection and modification in a connection control
    /// </summary>
    public delegate void ConnectionControlEventHandler(DatabaseInfoEventArgs args);

    /// <summary>
    /// Interface definition for IConnectionDbControl
    /// </summary>
    public interface IConnectionDbControl
    {
        /// <summary>
        /// Connection controls exchange selections through this DatabaseInfo.
        /// </summary>
        DatabaseInfo DbInfo { get; set; }

        DesignerContext DesignerContext { get; set; }

        DataProviderType ProviderType { get; set; }


        bool ShowAdditionalInfo { get; set; }

        bool AskForDatabaseName { get; set; }

        bool ShowSchema { get; set; }

        /// <summary>
        /// DatabaseSelected is raised for a choice and DatabaseModified for an edit; both pass the
        /// info in DatabaseInfoEventArgs.
        /// </summary>
        event ConnectionControlEventHandler DatabaseSelected;

        event ConnectionControlEventHandler DatabaseModified;
    }
}
