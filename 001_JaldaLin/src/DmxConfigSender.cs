/*
 * Packs DMX fixture settings into one BoxCommand and sends it. The address is always added. Every
 * other setting is added only when it differs from its skip value: UNDEFINED for enums, -2 for the
 * ints, and null or blank for the strings. A caller can therefore send only some settings. A
 * target is attached, transmission is stopped, and then the command is sent.
 */
namespace JaldaLin;

public static class DmxConfigSender
{
    public static void SendConfig(int address, 
                                  DmxPixels pixels, 
                                  DmxTable table, 
                                  DmxStrobe strobe,
                                  DmxFailure failure,
                                  DmxAcFailure acFailure,
                                  int inputSelect, 
                                  DmxDimmerCurve dimmer,
                                  string? fixtureNumber,
                                  string? crmxLinkKey,
                                  bool crmxLinkKeyMode,
                                  int crmxLinkKeyUniverse,
                                  bool silent,
                                  DmxFan fan,
                                  int runtime)
    {
        var command = new BoxCommand();

        command.AddParam(1, address);
        if (pixels != DmxPixels.UNDEFINED)
        {
            // NOT_SET is sent as 0; any other value is sent as its enum number.
            command.AddParam(41, pixels == DmxPixels.NOT_SET ? 0 : (int)pixels);
        }
        if (table != DmxTable.UNDEFINED)
        {
            command.AddParam(40, (int)table);
        }
        if (strobe != DmxStrobe.UNDEFINED)
        {
            command.AddParam(42, (int)strobe);
        }
        if (failure != DmxFailure.UNDEFINED)
        {
            command.AddParam(46, (int)failure);
        }
        if (acFailure != DmxAcFailure.UNDEFINED)
        {
            command.AddParam(45, (int)acFailure);
        }
        if (inputSelect != -2)
        {
            command.AddParam(39, inputSelect);
        }
        if (dimmer != DmxDimmerCurve.UNDEFINED)
        {
            command.AddParam(24, (int)dimmer);
        }
        if (fan != DmxFan.UNDEFINED)
        {
            command.AddParam(28, (int)fan);
        }
        if (!string.IsNullOrWhiteSpace(fixtureNumber))
        {
            // The fixture number is wrapped in a light-name payload and sent as text under
            // parameter 600.
            string cp = LightNameHelper.GetChangeLightNamePayload(0,
                                                                  fixtureNumber,
                                                                  0,
                                                                  true, true);
            command.AddParam(600, cp);
        }
        if (!String.IsNullOrEmpty(crmxLinkKey))
        {
            // The link key payload bytes are converted to a hex string before being added.
            var payload = CrmxTools.GetLinkKey141Payload(true, crmxLinkKey, crmxLinkKeyMode, crmxLinkKeyUniverse);
            string hex = HexConvert.GetString(payload, payload.Length);
            command.AddParam(1510, hex);
        }
        if (runtime != -2)
        {
            // Both runtime parameters are added together. For example, runtime 3 puts 98304 (3 ×
            // 32768) in parameter 2061.
            command.AddParam(2061, runtime*32768);
            command.AddParam(55, PowerSchemeConvert.FromRuntime(runtime));
        }
        bool transport = silent ? true : false;
        string ct = $"Accept DMX {address}?";
        // silent selects the TRANSPORT target set, and anything else selects STANDARD. The caption
        // names the address, for example "Accept DMX 17?".
        var target = TargetFactory.GetTarget(set: transport ? TARGET_SET.TRANSPORT : TARGET_SET.STANDARD, caption: ct);
        command.AddTarget(target);

        var cs = CoreService.Current;
        // Transmission is stopped before the new command is sent.
        cs.StopTransmit(true);
        cs.SendCommand(command);
    }
}
