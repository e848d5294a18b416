/*
 * Builds identify commands as one hex string: the identify colour byte comes first, followed by an
 * address and a mode byte for each entry, and the whole string is sent under a single BoxCommand
 * key. Lights are addressed by Uuid with key IDENTIFY_602, while targets and raw addresses use
 * two-digit set addresses with IDENTIFY_SET_609. The public setters send the command and then
 * update each object's IsIdentifyActive flag. UpdateLights resends the command for everything
 * still flagged, but only on every fifth call.
 */
using System.Text;

namespace JaldaLin;

public static class LightIdentifyHelper
{
    private class IdentifyCommand
    {
        private readonly StringBuilder _param;

        public IdentifyCommand()
        {
            // For example, identify colour 10 gives "0A". Appending light Uuid 0x1234 in mode 1
            // then yields "0A0000123401".
            string str = $"{(byte) SelmerelPref.identify_color:X2}";
            _param = new StringBuilder(str);
        }

        public void Append(string address, standalone_identify_mode_e mode)
        {
            _param.Append($"{address}{(byte) mode:X2}");
        }

        public void Append(string address, bool enabled)
        {
            // The bool form sends only CONSTANT_ON or NONE and ignores the identify mode stored in
            // the prefs.
            standalone_identify_mode_e mode = enabled ? standalone_identify_mode_e.IDENTIFY_CONSTANT_ON : standalone_identify_mode_e.IDENTIFY_NONE;
            _param.Append($"{address}{(byte) mode:X2}");
        }
        
        public void Send(int key)
        {
            string param = _param.ToString();
            BoxCommand command = new BoxCommand{IsNoTargetCommand = true};
            command.AddParam(key, param);
            CoreService.Current.SendCommand(command);
        }
    }
    
    /// <summary>
    /// Counts calls to UpdateLights so that only every fifth call resends.
    /// </summary>
    private static int _updateLightsCounter;

    private static IEnumerable<ILight> GetIdentifiedLights()
    {
        // ToList takes a snapshot, so the emptiness check and the loop in the send step see the
        // same lights.
        return DataService.Instance.FindLights(
            l => {
                return l.IsIdentifyActive;
            }
        ).ToList();
    }

    private static IEnumerable<ITarget> GetIdentifiedTargets()
    {
        return DataService.Instance.FindTargets(
            t => {
                return t.IsIdentifyActive;
            }
        ).ToList();
    }

    public static void UpdateLights()
    {
        // On calls 5, 10, 15 and so on the active lights and targets are resent; every other call
        // returns without sending.
        _updateLightsCounter++;
        if (_updateLightsCounter % 5 != 0)
        {
            return;
        }

        SendIdentifyForLights(GetIdentifiedLights(), true);
        SendIdentifyForTargets(GetIdentifiedTargets(), true);
    }

    public static void ClearLights()
    {
        // Only lights are cleared here; flagged targets stay active.
        SetIdentifyForLights(GetIdentifiedLights(), false);
    }
    
    public static void SetIdentifyForLight(ILight light, bool enabled)
    {
        SetIdentifyForLights([light], enabled);
    }

    public static void SetIdentifyForLights(IEnumerable<ILight> lights, bool enabled)
    {
        SendIdentifyForLights(lights, enabled);

        foreach (ILight light in lights)
        {
            light.IsIdentifyActive = enabled;
        }
    }

    /// <summary>
    /// The off entry and the on entry travel in one command, so the identify moves from one light
    /// to the next in a single send, with no emptiness check.
    /// </summary>
    public static void MoveIdentify(ILight currentLight, ILight nextLight)
    {
        // turn off and set it to false
        currentLight.IsIdentifyActive = false;
        
        // turn on and set it to true
        nextLight.IsIdentifyActive = true;

        IdentifyCommand command = new IdentifyCommand();
        command.Append($"{currentLight.Uuid:X8}", standalone_identify_mode_e.IDENTIFY_NONE);
        command.Append($"{nextLight.Uuid:X8}", SelmerelPref.identify_mode);
        command.Send(BoxCommandParam.IDENTIFY_602);
    }
    
    private static void SendIdentifyForLights(IEnumerable<ILight> lights, bool enabled)
    {
        // An empty set sends nothing, not even the colour prefix.
        if (!lights.Any())
        {
            return;
        }

        IdentifyCommand command = new IdentifyCommand();
        foreach (ILight light in lights)
        {
            // Enabling uses the mode stored in the prefs, unlike the bool overload, which always
            // uses CONSTANT_ON.
            standalone_identify_mode_e mode = enabled ? SelmerelPref.identify_mode : standalone_identify_mode_e.IDENTIFY_NONE;
            command.Append($"{light.Uuid:X8}", mode);
        }

        command.Send(BoxCommandParam.IDENTIFY_602);
    }

    public static void SetIdentifyForTarget(ITarget target, bool enabled)
    {
        SetIdentifyForTargets([target], enabled);
    }

    public static void SetIdentifyForTargets(IEnumerable<ITarget> targets, bool enabled)
    {
        SendIdentifyForTargets(targets, enabled);

        foreach (ITarget target in targets)
        {
            target.IsIdentifyActive = enabled;
        }

        // Targets are also pushed to DataService as an Identify update; lights are not.
        DataService.Instance.UpdateTargets(targets, DataService.TargetUpdateType.Identify);
    }
    
    private static void SendIdentifyForTargets(IEnumerable<ITarget> targets, bool enabled)
    {
        if (!targets.Any())
        {
            return;
        }

        IdentifyCommand command = new IdentifyCommand();
        foreach (ITarget target in targets)
        {
            command.Append($"{target.SetAddress:X2}", enabled);
        }

        command.Send(BoxCommandParam.IDENTIFY_SET_609);
    }
    
    /// <summary>
    /// Raw addresses are sent without changing any object's flag.
    /// </summary>
    public static void SendIdentifyForAddresses(IEnumerable<int> addresses, bool enabled)
    {
        if (!addresses.Any())
        {
            return;
        }

        IdentifyCommand command = new IdentifyCommand();
        foreach (int address in addresses)
        {
            command.Append($"{address:X2}", enabled);
        }

        command.Send(BoxCommandParam.IDENTIFY_SET_609);
    }

}
