
/*
 * Converts between backend data and the keypad's model. FromApp snapshots the backend's targets
 * and numbered lights into KeypadData. ToApp maps keypad lights back to backend ILight objects by
 * matching uuids.
 */
namespace JaldaLin;

/// <summary>
/// Adapts between backend and the keypad.
/// </summary>
public static class KeypadAdapter
{
    /// <summary>
    /// Adapt from backend to keypad.
    /// </summary>
    public static void FromApp()
    {
        List<JaldaLin.Keypad.KeypadTarget> targets = new();
        List<JaldaLin.Keypad.KeypadLight> lights = new();

        // Add targets
        var appTargets = from t in DataService.Instance.GetSetTargets()
                         select new JaldaLin.Keypad.KeypadTarget
                         {
                             SelmerelTargetId = t.UniqueId,
                             Address = t.SetAddress,
                             Name = t.Name,
                             Type = (int)t.Type,
                             SetSize = t.SetSize,
                             IsIdentifyActive = t.IsIdentifyActive,
                             ProdId = t.ProdId
                         };
        targets.AddRange(appTargets);

        // Add lights
        var appLights = from l in DataService.Instance.GetLights()
            where LightChangeNameItem.FixtureNumberSupported(l) && int.TryParse(l.Name, out _)
            select new JaldaLin.Keypad.KeypadLight
            {
                SelmerelLightUuid = l.Uuid,
                FixtureNumber = Int32.Parse(l.Name),
                SetAddr = l.SetAddr,
                State = Int32.Parse(l.Name) == 0 ?
                    JaldaLin.Keypad.State.Free :
                    JaldaLin.Keypad.State.FixtureNumber
            };
        lights.AddRange(appLights);

        // Send to backend
        JaldaLin.Keypad.KeypadData.Lights = lights;
        JaldaLin.Keypad.KeypadData.Targets = targets;
    }
    
    public static IEnumerable<ILight> ToApp(List<JaldaLin.Keypad.KeypadLight> selection)
    {
        List<ILight> result = new List<ILight>();
        // The backend list is fetched once per call and searched linearly for each selected light.
        // Result order follows the selection, and duplicates in it are kept.
        List<ILight> allLights = DataService.Instance.GetLights().ToList();
        foreach (JaldaLin.Keypad.KeypadLight kl in selection)
        {
            long uuid = kl.SelmerelLightUuid;
            ILight? light = allLights.FirstOrDefault(l => l.Uuid.Equals(uuid));
            if (light == null)
            {
                System.Diagnostics.Debugger.Break();
                // A keypad light whose uuid matches no backend light is dropped from the result.
                continue;
            }
            result.Add(light);
        }
        return result;
    }
}
