/*
 * Locks the page to the Adm provider by setting both its filter and the chosen provider before the
 * base control gets the info.
 */
using Selmerel.Core;

namespace Selmerel.Controls;

public class PageDataflowAdmDbInfoAndSharedConnectionWPF : PageDataflowDbInfoAndSharedConnectionWPF
{
    protected override void AssignDbInfo(DatabaseInfo dbInfo)
    {
        dbInfo.providerFilter = [DataProviderType.Adm];
        dbInfo.DataProvider = DataProviderType.Adm;
        pageDataflowDbInfoBase.AssignDbInfoToControl(dbInfo);
    }
}
