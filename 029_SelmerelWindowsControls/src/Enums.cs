using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Enumeration containing the views to be provided by custom view button
    /// </summary>
    public enum CustomView
    {
        /// <summary>
        /// The EnumDescription text is the label shown for each view, so changing it changes what
        /// users see.
        /// </summary>
        [EnumDescription("Large Icons")]
        LargeIcon,
        [EnumDescription("Details")]
        Details,
        [EnumDescription("Small Icons")]
        SmallIcon,
        [EnumDescription("List")]
        List,
        [EnumDescription("Tile")]
        Tile
    }

    /// <summary>
    /// Enumeration containing the options for an auto filter control grid. Same enum exists in Selmerel.DataTransfer.dll but referencing it throws an error for cyclic dependency(also Selmerel.DataTransfer.dll doesnt allow this dependency to isolate run time Etl.exe).
    /// </summary>
    public enum GridType
    {
        ReadOnly,
        /// <summary>
        /// Member names are kept as spelled, since renaming one changes its name wherever values
        /// are stored or compared by name.
        /// </summary>
        InPlaceEdting,
        EditingWithPopup
    }

    /// <summary>
    /// Enumeration containing the options for border style of group panel
    /// </summary>
    public enum BorderStyles
    {
        None,
        Single,
        Shadow,
        Inset,
        Outset,
        Groove,
        Ridge
    }
    /// <summary>
    /// Enumeration containing the options for Editor control e.g text, xml, sql or auto etc.
    /// </summary>
    public enum EditorType
    {
        /// <summary>
        /// Values are set explicitly, so stored or serialized values stay valid if members are
        /// reordered; Auto is zero and so is the default.
        /// </summary>
        [EnumDescription("Auto")]
        Auto = 0,
        [EnumDescription("Text")]
        Text = 1,
        [EnumDescription("XML")]
        Xml = 2,
        [EnumDescription("XSD")]
        Xsd = 3,
        [EnumDescription("SQL")]
        Sql = 4
    }

    /// <summary>
    /// Enumeration containing the options for table control usage.
    /// </summary>
    public enum TableControlUsage
    {
        /// <summary>
        /// Values are explicit because a stored setting maps by number; None is last at 4, not
        /// zero, so a default instance means PickExisting.
        /// </summary>
        PickExisting = 0,
        CreateOrReplace = 1,
        /// <summary>
        /// The two Both options differ only in which mode is selected first.
        /// </summary>
        BothWithExistingAsDeafult = 2,
        BothWithCreateOrReplaceAsDefault = 3,
        None = 4
    }

    /// <summary>
    /// Options for the side of a control its caption sits on.
    /// </summary>
    public enum CaptionPositions
    {
        Top,
        Bottom,
        Left,
        Right
    }

    /// <summary>
    /// Enumeration containing possible column control types for a grid. This is primarily used by InPlace Editing  where a grid(with each row rule and its values and an RHS) creates cell editors for values column accordingly.
    /// </summary>
    public enum ColumnControlType
    {
        Default,
        Text,
        Combo,
        Checkbox,
        Custom,
        Rule
    }

    /// <summary>
    /// Internal use for an enumeration to rectangle side hit test which is used to determine which side of picture editor is being dragged by the user.
    /// </summary>
    public enum RectangleSide
    {
        /// <summary>
        /// None is the default value and means no side was hit; the corner members cover drags on
        /// two sides at once.
        /// </summary>
        None,
        Left,
        LeftTop,
        LeftBottom,
        Right,
        RightTop,
        RightBottom,
        Top,
        Bottom
    }
}
