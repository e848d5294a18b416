/*
 * DisplayText groups an image, text, description and tooltip; Text and Tooltip start empty, while
 * DescriptionText starts null.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class RendererContext
{
    public RendererContext()
    {
    }
}

public class DisplayText
{
    public DisplayText()
    {
        Text = "";
        Tooltip = "";
    }

    public object Image { get; set; }
    public string Text { get; set; }
    public string DescriptionText { get; set; }
    public string Tooltip { get; set; }
}
