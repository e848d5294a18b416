/*
 * Creates the DMX tester's tabs by index for its base container: 0 gives the manual tab and 1 the
 * auto tab, and both hold the popup so they can reset its heartbeat. Any other index throws.
 */
using System;

namespace JaldaLin;

public class CrmxDmxTesterTabContainer : SelmerelTabContainer
{
    CrmxDmxTesterPopup _parent;

    public CrmxDmxTesterTabContainer(CrmxDmxTesterPopup parent, int length)
        : base(length)
    {
        _parent = parent;
    }

    protected override SelmerelTab CreateTab(int index)
    {
        switch (index)
        {
            case 0:
                return new CrmxDmxTesterManualTab(_parent);
            case 1:
                return new CrmxDmxTesterAutoTab(_parent);
            default:
                throw new Exception();
        }
    }
}
