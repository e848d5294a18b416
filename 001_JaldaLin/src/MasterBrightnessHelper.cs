namespace JaldaLin;

/// <summary>
/// Helper functions to help with manage different types of Master Brightness values or settings 
/// to enable for saving user time and confusion!
/// </summary>
public static class MasterBrightnessHelper
{
    /// <summary>
    /// Toggle blackout mode for selected lights and groups.
    /// </summary>
    public static void ToggleBlackout()
    {
        MasterBrightnessCommander.ToggleBlackout(MasterBrightnessPref.ToggleBlackout());
    }

    public static double GetMasterOrSubmaster(ITarget target)
    {
        // A null target stands for the global master.
        return target == null ? TargetsObserver.CurrentMaster : target.Submaster;
    }

    public static void SetMasterOrSubMaster(ITarget target, float brightness, bool flashing = false)
    {
        if (target == null)
        {
            SetMaster(brightness, flashing);
        }
        else
        {
            SetSubMaster(target, brightness, flashing);
        }
    }

    public static void SetMaster(float brightness, bool flashing)
    {
        MasterBrightnessCommander.SetMaster(MasterBrightnessPref.SetMaster(brightness, flashing));
    }

    private static void SetSubMaster(ITarget target, double brightness, bool flashing = false)
    {
        // The value is stored first, because the command carries only "-1".
        MasterBrightnessPref.SetSubMaster(target, brightness, flashing);
        var command = MasterBrightnessCommander.SubMasterCreateCommand(target);
        CoreService.Current.SendCommand(command);
    }
}
