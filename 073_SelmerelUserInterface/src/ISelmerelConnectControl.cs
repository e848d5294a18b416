/*
 * Declares the database-info event handler type and a control holding the current DatabaseInfo.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.UserInterface;

public delegate void ConnectionControlEventHandler(DatabaseInfoEventArgs args);

public interface IDatabaseInfoControl
{
    IProvidesFileContext? FileContextProvider { get; set; }
    DatabaseInfo? CurrentInstance { get; set; }
}
