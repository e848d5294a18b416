/*
 * Static helpers that turn a tile's program into commands for CoreService. RunTileFunction
 * dispatches on FunctionType. Program and scene tiles first release any flash with no program and
 * a delay of -1, and TransmitReleaseFlash handles that call without setting the editor flag.
 */
using System.Diagnostics;
using System.Linq;

namespace JaldaLin;

public static class TransmitProgramHelper
{
    public static void RunTileFunction(IProgram program)
    {
        // Function types not listed here do nothing.
        switch (program.FunctionType)
        {
            case ProgramFunction.Program:
                TransmitReleaseFlash(null, -1);
                TransmitProgram(program);
                break;

            case ProgramFunction.Blackout:
                MasterBrightnessHelper.ToggleBlackout();
                break;

            case ProgramFunction.TapSync:
                // The command is sent only when the tap-sync handler returns true and the cached
                // program has the random chaser enabled.
                if (TapSyncHelper.LauncherTileTappedHandler() && CoreService.Current.GetCachedProgram().RandomChaserEnabled)
                {
                    var cb = new BoxCommand();
                    cb.AddParam(60, TapSyncHelper.Interval10ms);
                    CoreService.Current.SendCommand(cb);
                }

                break;

            case ProgramFunction.Scene:
                TransmitReleaseFlash(null, -1);
                TransmitScene(program);
                break;
        }
    }

    public static void TransmitProgram(IProgram program)
    {
        CoreService.Current.SendProgram(program);
    }

    static void TransmitScene(IProgram program)
    {
        if (SelmerelPref.scene_deletes_target_selection)
        {
            DataService.Instance.DeselectAllTargets();
        }

        // The first program returned for the scene is selected, and if there is none, null is
        // passed on.
        var tp = CoreService.Current.SendScene(program).FirstOrDefault();
        if (tp == null)
        {
            Debugger.Break();
        }

        DataService.Instance.SelectSceneFirstProgram(tp);
    }

    public static void TransmitStrobe(int strobe)
    {
        var cb = new BoxCommand();
        cb.AddParam(32, strobe);
        CoreService.Current.SendCommand(cb);
    }

    public static void TransmitReleaseFlash(IProgram? program, int delay)
    {
        // The flag is set only for a real release, meaning a non-null program and a non-negative
        // delay, of the program currently selected.
        if (program != null && delay >= 0 && DataService.Instance.SelectedProgram == program)
        {
            // When the flash extender is released and transmits to release, the editor will send
            // the program again when appear.
            DataService.Instance.TransmitProgramOnEditorAppear = true;
        }

        CoreService.Current.SendReleaseProgram(program, delay);
    }
}
