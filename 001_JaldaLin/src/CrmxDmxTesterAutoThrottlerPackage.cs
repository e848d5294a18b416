/*
 * Carries the RGB chase flag and speed from Send to OnSend.
 */
namespace JaldaLin;

public class CrmxDmxTesterAutoThrottlerPackage
{
    public bool RgbChase;
    public int Speed;
}
