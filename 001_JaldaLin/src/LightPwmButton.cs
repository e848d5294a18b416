/*
 * Button whose text sums up PWM settings as frequency, frame rate and high-speed mode, showing
 * dashes for each part whose flag says the values differ.
 */
namespace JaldaLin;

public class LightPwmButton : SelmerelButton
{
    public LightPwmButton() : base(false)
    {
        AutomationId = "light_pwm_button";
    }

    public void Update(PwmData data, bool isSameHighSpeed, bool isSameFps, bool isSameFreq)
    {
        string freqStr = "--- " + Localization.Current.general_hz;
        if (isSameFreq)
        {
            freqStr = PwmData.FormatFreq(data.Freq) + Localization.Current.general_hz;
        }

        string fpsStr = "(--- " + Localization.Current.general_fps + ")";
        if (isSameFps)
        {
            string fpsFormatted = PwmData.FormatFps(data.Fps);
            // Frame rates of 23 or below add nothing at all. A higher rate appends "/", the
            // FormatFps result and the fps unit directly after the frequency.
            fpsStr = data.Fps <= 23 ? "" : "/" + fpsFormatted + Localization.Current.general_fps;
        }

        string hsPwmStr = "";

        // Without a high-speed value nothing is added. With one, differing values show "(---)",
        // and a shared value adds " (highspeed)" only when it is true.
        if (data.HighSpeed.HasValue)
        {
            hsPwmStr = "(---)";
            if (isSameHighSpeed)
            {
                hsPwmStr = data.HighSpeed.Value ? " (highspeed)" : "";
            }
        }

        string generalPwmStr = $"{freqStr}{fpsStr}{hsPwmStr}";

        Text = generalPwmStr;
    }
}
