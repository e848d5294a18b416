/*
 * Base label for CRMX values that aligns its text to the end.
 */
namespace JaldaLin;

public class CrmxValueLabel : SelmerelLabel
{
    public CrmxValueLabel() : base()
    {
        HorizontalTextAlignment = Microsoft.Maui.TextAlignment.End;
    }
}
