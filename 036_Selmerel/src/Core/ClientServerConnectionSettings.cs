/*
 * Bundles the connection flags of a process with its ConnectionEnvironment, and can be
 * deconstructed back into the same five values.
 */
namespace Selmerel.Core;

public record ClientServerConnectionSettings
{
    /// <summary>
    /// The environment is stored twice: once in the init-only env and once in the settable
    /// ConnectionEnvironment, and the two can diverge later.
    /// </summary>
    public ClientServerConnectionSettings(bool IsMonolith, bool RunningInCloud, bool CloudMode, bool AzureAuth, ConnectionEnvironment env)
    {
        this.IsMonolith = IsMonolith;
        this.RunningInCloud = RunningInCloud;
        this.CloudMode = CloudMode;
        this.AzureAuth = AzureAuth;
        this.env = env;
        ConnectionEnvironment = env;
    }

    public ConnectionEnvironment env { get; init; }
    public bool IsMonolith { get; set; }
    public bool RunningInCloud { get; set; }
    public bool CloudMode { get; set; }
    public bool AzureAuth { get; set; }

    public ConnectionEnvironment ConnectionEnvironment { get; set; }

    /// <summary>
    /// Yields env, not ConnectionEnvironment, so a later change to ConnectionEnvironment does not
    /// show up here.
    /// </summary>
    public void Deconstruct(out bool IsMonolith, out bool RunningInCloud, out bool CloudMode, out bool AzureAuth, out ConnectionEnvironment env)
    {
        IsMonolith = this.IsMonolith;
        RunningInCloud = this.RunningInCloud;
        CloudMode = this.CloudMode;
        AzureAuth = this.AzureAuth;
        env = this.env;
    }
}
