namespace Selmerel.Transfer.AutoLayout;

/// <summary>
/// Unknown is zero, so an unset table type reads as Unknown.
/// </summary>
public enum AglTableType
{
    Unknown = 0,
    SingleLine,
    MultiLine,
}

/// <summary>
/// Unknown is zero, so an unclassified line reads as Unknown.
/// </summary>
public enum AglLineType
{
    Unknown = 0,
    TableData,           /* Line containing table data. */
    TableHeader,         /* Line containing the table header. */
    Separator,
    PageHeader,         /* Page header line. */
    PageFooter,         /* Page footer line. */
    Paragraph,          /* Regular paragraph text. */
    TableTrailer,       /* Table trailer line. */
}

/// <summary>
/// Unknown is zero, so an unset alignment reads as Unknown.
/// </summary>
public enum AglAlignmentType
{
    Unknown = 0,
    Left,      /* Content aligned to the left. */
    Right,     /* Content aligned to the right. */
}
