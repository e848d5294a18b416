/*
 * Builds and sends BoxCommands that apply master or submaster brightness to targets.
 * ToggleBlackout sends param 10003 with the target list. SetMaster chooses between commands per
 * target, a single IsSetBrightnessCommand command with 10004, or one command with 10000 set to -1,
 * depending on the DataService selection and the talkbackplus preference.
 */
using System.Collections.Generic;

namespace JaldaLin;

public static class MasterBrightnessCommander
{
    /// <summary>
    /// Toggle blackout mode for selected lights and groups.
    /// </summary>
    /// <param name="targets"></param>
    public static void ToggleBlackout(IEnumerable<ITarget> targets)
    {
        // A null list sends nothing.
        if (targets == null)
        {
            return;
        }
    
        var command = new BoxCommand();
        command.SetTargetList(targets);
        command.AddParam(10003, null);
        CoreService.Current.SendCommand(command);
    }

    public static void SetMaster(IEnumerable<ITarget> targets)
    {
        // talkbackplus only matters when IsOnlySetTargetsSelected holds. Otherwise the else branch
        // sends one 10000 command for all targets.
        if (DataService.Instance.IsOnlySetTargetsSelected())
        {
            if (!SelmerelPref.talkbackplus)
            {
                // a separate command for each light!
                var commands = new List<BoxCommand>();
                foreach (var target in targets)
                {
                    var c = new BoxCommand();
                    c.AddParam(10000, "-1");
                    c.AddTarget(target);
                    commands.Add(c);
                }
                // The commands go out together through SendCommandsBatch rather than one
                // SendCommand call each.
                CoreService.Current.SendCommandsBatch(commands);
            }
            else
            {
                // single command
                var command = new BoxCommand();
                command.IsSetBrightnessCommand = true;
                command.SetTargetList(targets);
                command.AddParam(10004, null);
                CoreService.Current.SendCommand(command);
            }
        }
        else
        {
            var command = new BoxCommand();
            command.AddParam(10000, "-1");
            command.SetTargetList(targets);
            CoreService.Current.SendCommand(command);
        }
    }
    
    public static BoxCommand SubMasterCreateCommand(ITarget target)
    {
        var command = new BoxCommand();
        command.AddParam(10000, "-1");
        command.AddTarget(target);
        // The command is returned unsent. MasterBrightnessHelper.SetSubMaster sends it after
        // storing the preference.
        command.IsHighSpeedCommand = true;
        return command;
    }
}
