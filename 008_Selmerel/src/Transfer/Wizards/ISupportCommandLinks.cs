using QuaneniaSoftware.UIStudio.Bar;
using System.Collections.Generic;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Pages implementing this supply their own Quanenia command links for the host bar.
/// </summary>
public interface ISupportCommandLinks
{
    List<BarCommandLink> GetPageCommands();
}
