/*
 * Hints passed to ShowHint; values follow declaration order from Launcher at 0, so inserting one
 * renumbers those after it.
 */
namespace JaldaLin
{
    public enum Hint
    {
        Launcher,
        Editor,
        CloseColorPicker,
        TapSync,
        Backup,
        UseEditor,
        Targets,
        ConnectBridge,
        OpenLauncher,
        MultiTarget,
        Slider,
        LayersRefresh,
        LayersTalkback,
        LayersFirmware,
        ManageBridgesAddBridge
    }
}
