using System;

namespace JaldaLin;

/// <summary>
/// The app's state as the remote-control API answers it.
/// </summary>
public class StatusDto
{
    public string AppVersion { get; set; }
    public bool IsOnline { get; set; }
    public string BridgeName { get; set; }
    public int LightCount { get; set; }
    public Guid SelectedProgram { get; set; }
    public int MasterBrightness { get; set; }
}
