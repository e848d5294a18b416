/*
 * Declares plain settings classes for a diagram skin, grouped into named lists of fonts, colors,
 * node actions, lines, headers, bodies, text nodes, canvases, template maps and connectors.
 * Entries refer to each other through name strings. Properties marked XmlIgnore hold the matching
 * objects, which XmlSerializer skips, so they start out null after loading until other code
 * assigns them. Every list property is initialized empty, so a new skin never has a null section.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Color = System.Windows.Media.Color;

namespace Selmerel.TransferControls;

public class DiagramSkin
{
    /// <summary>
    /// The skin keeps the error indicator as a string, not as the ErrorIndicator class declared
    /// below.
    /// </summary>
    public string? ErrorIndicator { get; set; }
    public DiagramFontList Fonts { get; set; } = new();
    public DiagramColorList Colors { get; set; } = new();
    public DiagramNodeActionList Actions { get; set; } = new();
    public DiagramLineList Lines { get; set; } = new();
    public DiagramNodeHeaderList Headers { get; set; } = new();
    public DiagramNodeBodyList Bodies { get; set; } = new();
    public TextNodeList TextNodes { get; set; } = new();
    public DiagramCanvasList Canvas { get; set; } = new();
    /// <summary>
    /// ActionTemplateTypes, ActionTemplates and DataModelEntityTypes share one list type, whose
    /// entries pair a name with an action and a header color.
    /// </summary>
    public TemplateMapList ActionTemplateTypes { get; set; } = new();

    public TemplateMapList ActionTemplates { get; set; } = new();

    public TemplateMapList DataModelEntityTypes { get; set; } = new();
    public DiagramConnectorList Connectors { get; set; } = new();
}

public class ErrorIndicator
{
    public string? ErrorIcon { get; set; }
    public string? MessageFont { get; set; }
}

public class ActionMap : NamedBase
{
    public string? Action { get; set; }
    public string? HeaderColor { get; set; }
}

public class TemplateMapList : NamedObjectList<ActionMap>
{
}

public class ItemBase : NamedBase
{
}

public class DiagramFont : NamedBase
{
    public string? FontName { get; set; }
    public float  Size     { get; set; }
    public string? Color    { get; set; }
    public FontProperties Properties { get; set; }
}

public class DiagramColor : NamedBase
{
    public string? MainColorValue { get; set; }
}

public class DiagramColorList : NamedObjectList<DiagramColor>
{
}

public class DiagramFontList : NamedObjectList<DiagramFont>
{
}

public class DiagramCanvasList : NamedObjectList<Canvas>
{
}

public class Canvas : ItemBase
{
    public string? BackgroundColor { get; set; }
}

/// <summary>
/// Shared by headers and bodies, which add nothing (headers) or text-node references (bodies) to
/// these sizes, fonts and background.
/// </summary>
public class DiagramBoxNodeBase : ItemBase
{
    public float    Height             { get; set; }
    public float    Width              { get; set; }
    public string? SelectedFont      { get; set; }
    public string? Font               { get; set; }
    public string? BackgroundColor    { get; set; }
}

public class TextNode : ItemBase
{
    public string? Font { get; set; }
    public string? BackgroundColor { get; set; }
    public string? Border  { get; set; }
    public string? SelectedColor { get; set; }
    public string? Image { get; set; }
    public string? DescriptionFont { get; set; }
}

public class DiagramBoxBorder : NamedBase
{
}

public class TextNodeList : NamedObjectList<TextNode>
{
}

public class DiagramNodeHeader : DiagramBoxNodeBase
{
}

public class DiagramNodeHeaderList : NamedObjectList<DiagramNodeHeader>
{
}

/// <summary>
/// Each string below names a TextNode, and the paired XmlIgnore property holds the matching object.
/// The null! initializers leave these objects null until they are assigned.
/// </summary>
public class DiagramNodeBody : DiagramBoxNodeBase
{
    public string? Element { get; set; }
    [XmlIgnore]
    public TextNode ElementNode { get; set; } = null!;
    public string? TopText { get; set; }
    [XmlIgnore]
    public TextNode TopTextNode { get; set; } = null!;
    public string? Referenced { get; set; }
    [XmlIgnore]
    public TextNode ReferencedTextNode { get; set; } = null!;
    public string? Collection { get; set; }
    [XmlIgnore]
    public TextNode CollectionTextNode { get; set; } = null!;
}

public class DiagramNodeBodyList : NamedObjectList<DiagramNodeBody>
{
}

/// <summary>
/// Header and Body are names. HeaderNode and BodyNode hold the matching objects, which
/// serialization does not write.
/// </summary>
public class DiagramNodeAction : NamedBase
{
    public string? Header { get; set; }
    [XmlIgnore]
    public DiagramNodeHeader HeaderNode { get; set; } = null!;
    public string? Body { get; set; }
    [XmlIgnore]
    public DiagramNodeBody BodyNode { get; set; } = null!;
    public float BoundRoundedness { get; set; }
    public string? OuterBoxBorder { get; set; }
    public string? HeaderSeparatorLine { get; set; }
}

public class DiagramNodeActionList : NamedObjectList<DiagramNodeAction>
{
}

public class DiagramLine : NamedBase
{
    public string? Color { get; set; }
    public float Thickness { get; set; }
    public LineType LineType { get; set; }
    public bool MatchSourceActionHeaderFill { get; set; }
}

public class DiagramLineList : NamedObjectList<DiagramLine>
{
}

/// <summary>
/// The DiagramLine string names a line entry rather than holding a DiagramLine object.
/// </summary>
public class DiagramConnector : NamedBase
{
    public DiagramConnectorType ConnectorType { get; set; }
    public string? DiagramLine { get; set; }
}

/// <summary>
/// The Mapped fill and border colors are kept alongside the plain colors, each as a string.
/// </summary>
public class DiagramPort : NamedBase
{
    public PortShape Shape { get; set; }
    public string? FillColor { get; set; }
    public string? MappedFillColor { get; set; }
    public bool MatchSourceActionHeadFill { get; set; }
    public string? BorderColor { get; set; }
    public string? MappedBorderColor { get; set; }
}

public class DiagramPortList : NamedObjectList<DiagramPort>
{
}

public class DiagramConnectorList : NamedObjectList<DiagramConnector>
{
}
