/*
 * Turns PwmData into a box command holding the PWM parameters. The command can be sent directly or
 * reused by LightCommandSender for chosen lights.
 */
namespace JaldaLin
{
    public static class AntiFlickerSender
    {
        public static void SendPwm(PwmData data)
        {
            var box = CreateCommand(data);
            CoreService.Current.SendCommand(box);
        }

        public static BoxCommand CreateCommand(PwmData data)
        {
            var command = new BoxCommand();
            // Overdrive is only included when HighSpeed has a value, and it is sent as the string
            // "1" or "0".
            if (data.HighSpeed.HasValue)
                command.AddParam(BoxCommandParam.LED_PWM_OVERDRIVE, data.HighSpeed.Value ? "1" : "0");
            // Freq and Fps are scaled by 32768 and truncated. For example, 1.5 becomes 49152.
            command.AddParam(BoxCommandParam.LED_PWM_FREQ, (int)(data.Freq * 32768));
            command.AddParam(BoxCommandParam.LED_PWM_FPS, (int)(data.Fps * 32768));

            return command;
        }

    }
}
