/*
 * Plays short bundled sounds through the resolved native service: Beep and Ok play the same file,
 * Error plays another, and DevBeep beeps only in developer mode.
 */
namespace JaldaLin;

using System.IO;

public static class Beeper
{
    /// <summary>
    /// Resolves the service, then streams the resource without buffering it into memory; the stream
    /// is disposed once PlaySound returns.
    /// </summary>
    private static void Play(string name)
    {
        var service = SelmerelContainer.Current.Resolve<INativeService>();
        using (Stream stream = ResourceHelper.GetResourceStream(name, readToMemoryStream: false))
        {
            service.PlaySound(name, stream);
        }
    }

    public static void Beep()
    {
        Play("sound1.mp3");
    }

    public static void DevBeep()
    {
        if (!SystemInfo.Current.DeveloperMode)
            return;
        Beep();
    }

    public static void Ok()
    {
        Play("sound1.mp3");
    }

    public static void Error()
    {
        Play("error1.mp3");
    }
}
