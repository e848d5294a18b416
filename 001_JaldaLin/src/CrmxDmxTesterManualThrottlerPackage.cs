/*
 * Carries one channel address and value from Send to OnSend.
 */
namespace JaldaLin;

public class CrmxDmxTesterManualThrottlerPackage
{
    public int Address;
    public int Value;
}
