/*
 * Creates the CRMX popup's tabs on demand: the TX tab at index 0, the RX tab at index 1, and any
 * other index throws.
 */
namespace JaldaLin;
using System;

public class CrmxMainTabContainer : SelmerelTabContainer
{
    public CrmxMainTabContainer(int length) : base(length)
    {
    }

    protected override SelmerelTab CreateTab(int index)
    {
        switch (index)
        {
            case 0: return new CrmxMainTxTab();
            case 1: return new CrmxMainRxTab();
            default: throw new Exception();
        }
    }
}
