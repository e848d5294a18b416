using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Selmerel.DataTransfer.Flask.Utility;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal class FlaskServiceResources
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal FlaskServiceResources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
        get
        {
            if (resourceMan is null)
            {
                var manager = new ResourceManager("Selmerel.DataTransfer.Flask.Utility.FlaskServiceResources", typeof(FlaskServiceResources).Assembly);
                resourceMan = manager;
            }

            return resourceMan;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
        get => resourceCulture;
        set => resourceCulture = value;
    }

    internal static string ActivateVirtualEnvCommandUnix => ResourceManager.GetString("ActivateVirtualEnvCommandUnix", resourceCulture);

    internal static string ActivateVirtualEnvCommandWindows => ResourceManager.GetString("ActivateVirtualEnvCommandWindows", resourceCulture);

    internal static string CreateVirtualEnvCommand => ResourceManager.GetString("CreateVirtualEnvCommand", resourceCulture);

    internal static string FlaskAppPath => ResourceManager.GetString("FlaskAppPath", resourceCulture);

    internal static string FlaskPort => ResourceManager.GetString("FlaskPort", resourceCulture);

    internal static string InstallDependenciesCommand => ResourceManager.GetString("InstallDependenciesCommand", resourceCulture);

    internal static string RunPostInstallationScript => ResourceManager.GetString("RunPostInstallationScript", resourceCulture);

    internal static string UpgradePipAndSetuptoolsCommand => ResourceManager.GetString("UpgradePipAndSetuptoolsCommand", resourceCulture);

    internal static string VirtualEnvPath => ResourceManager.GetString("VirtualEnvPath", resourceCulture);

    internal static string WorkingDirectory => ResourceManager.GetString("WorkingDirectory", resourceCulture);
}
