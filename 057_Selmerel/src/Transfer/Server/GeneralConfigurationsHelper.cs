/*
 * Sends general configuration loads and saves to file storage when JaldaLinContext reports an
 * embedded server, and otherwise to the repository database through the host.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public static class GeneralConfigurationsHelper
{
    public static GeneralConfigurations LoadGeneralConfigurations(IServerComponentHost host)
    {
        if (JaldaLinContext.IsEmbeddedServer())
        {
            return GeneralConfigurationsFileHelper.Load();
        }

        return GeneralConfigurationsDbHelper.Load(host);
    }

    public static void SaveGeneralConfigurations(
        IServerComponentHost host,
        GeneralConfigurations configurations,
        UserInfo userInfo)
    {
        // On the embedded path the host and userInfo arguments are not passed on, and the method
        // returns right after the file save.
        if (JaldaLinContext.IsEmbeddedServer())
        {
            GeneralConfigurationsFileHelper.Save(configurations);
            return;
        }

        GeneralConfigurationsDbHelper.Save(host, configurations, userInfo);
    }
}
