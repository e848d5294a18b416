/*
 * Base tab for CRMX content; Refresh does nothing unless it is overridden.
 */
namespace JaldaLin;
using Microsoft.Maui.Controls;

public class CrmxMainTab : SelmerelTab
{
    public virtual void Refresh()
    {
    }
}
