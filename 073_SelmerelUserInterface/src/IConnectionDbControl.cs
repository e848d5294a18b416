/*
 * Contract for a control that edits a database connection, with display options and
 * ConnectionControlEventHandler events raised when a database is selected or modified.
 */
using Selmerel.Core;

#nullable enable

namespace Selmerel.UserInterface;

public interface IConnectionDbControl
{
    DatabaseInfo? DbInfo { get; set; }
    IProvidesFileContext? FileContextProvider { get; set; }
    DataProviderType ProviderType { get; set; }
    bool ShowAdditionalInfo { get; set; }
    bool AskForDatabaseName { get; set; }
    bool ShowSchema { get; set; }



    event ConnectionControlEventHandler DatabaseSelected;
    event ConnectionControlEventHandler DatabaseModified;
}
