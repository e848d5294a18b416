/*
 * Tree renderer whose overloads each ignore their input and return a new DisplayText2 with fixed
 * text, icon and tooltip.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Fixed display text with name, Transfer16 icon and tooltip set in the constructor.
/// </summary>
public class DisplayText2 : DisplayText
{
    public DisplayText2()
    {
        Text = "root_test";
        Image = IconManager.GetImage("Transfer16");
        Tooltip = "tooltip test!";
    }
}

public class TestTreeRenderer : Selmerel.TransferControls.TreeRenderer
{
    public override DisplayText GetDisplayText(IMetaElement element)
    {
        return new DisplayText2();
    }

    public override DisplayText GetDisplayText(IMetaObject meta, MemberType memberType)
    {
        return new DisplayText2();
    }

    public override DisplayText GetDisplayText(string objectName)
    {
        return new DisplayText2();
    }
}
