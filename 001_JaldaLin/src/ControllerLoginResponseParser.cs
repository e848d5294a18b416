namespace JaldaLin;

/// <summary>
/// Reads the bridge's reply to a web login step: "PLEASE LOGIN ..." asks for credentials,
/// "WELCOME" accepts the app key, "LOGIN SUCCESS" and "LOGIN INCORRECT" end the login. A missing
/// reply gives Null and any other text Unknown.
/// </summary>
public static class ControllerLoginResponseParser
{
    public static ControllerLoginResponse Parse(string response)
    {
        if (response == null)
        {
            return ControllerLoginResponse.Null;
        }

        var text = response.Trim();

        if (text.StartsWith("PLEASE LOGIN", StringComparison.Ordinal))
        {
            return ControllerLoginResponse.PleaseLogin;
        }

        if (text.StartsWith("WELCOME", StringComparison.Ordinal))
        {
            return ControllerLoginResponse.Welcome;
        }

        if (text.StartsWith("LOGIN SUCCESS", StringComparison.Ordinal))
        {
            return ControllerLoginResponse.LoginSuccess;
        }

        if (text.StartsWith("LOGIN INCORRECT", StringComparison.Ordinal))
        {
            return ControllerLoginResponse.LoginIncorrect;
        }

        return ControllerLoginResponse.Unknown;
    }
}
