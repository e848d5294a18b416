using QuaneniaSoftware.UIStudio.Bar;
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Pages implementing this supply their own command links for the host bar.
/// </summary>
public interface ISupportCommandLinks
{
    List<ISelmerelBarCommandLink> GetPageCommands();
}
