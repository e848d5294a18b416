
/*
 * Carries the settings to send to one light, with each setting left null when it is not to change.
 * IsEmpty is true only when every setting except Name is null, so a package with just a name
 * counts as empty.
 */
namespace JaldaLin;

public class BlackoutConfigPackage
{
    public int? Address { get; set; }
    public DmxTable? Table { get; set; }
    public DmxPixels? Pixels { get; set; }
    public DmxStrobe? Strobe { get; set; }
    public DmxFailure? Failure { get; set; }
    public DmxDimmerCurve? DimmerCurve { get; set; }
    public DmxAcFailure? AcFailure { get; set; }
    public int? Runtime { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Checks the fields in turn and returns false at the first one that is set.
    /// </summary>
    public bool IsEmpty()
    {
        if (Address != null)
        {
            return false;
        }

        if (Table != null)
        {
            return false;
        }

        if (Pixels != null)
        {
            return false;
        }

        if (Strobe != null)
        {
            return false;
        }

        if (Failure != null)
        {
            return false;
        }

        if (DimmerCurve != null)
        {
            return false;
        }

        if (AcFailure != null)
        {
            return false;
        }

        if (Runtime != null)
        {
            return false;
        }

        return true;
    }
}
