/*
 * Wraps an AiNodeData with a display text and a port flag; PathString joins the node's Key and
 * Text with a dot, and setting Text raises a change notification carrying the old and new values.
 */
using Selmerel.BaseControls;
using Northwoods.GoXam;

namespace Selmerel.TransferFlowUI;

public class AiListElement:ViewModelBase
{
    public AiListElement(AiNodeData data, bool hasIncomingPort = false)
    {
        Data = data;
        HasIncomingPort = hasIncomingPort;
    }
    public AiNodeData Data;
    private string text;
    public bool HasIncomingPort { get; set; }

    public string PathString => Data.Key + "." + Text;
    public string Text
    {
        get => text;
        set { var old = Text; text = value; OnPropertyChanged(old,text,nameof(text)); }
    }
}
