/*
 * Option sets shared by the bar, command and toolbar contracts, including the two invalidation
 * code sets passed together to ISelmerelBarControl.Invalidate.
 */
#nullable enable

namespace Selmerel.UserInterface.Enums;

public enum SelmerelBarComboBoxCommandStyle
{
    Normal,
    DropDownList
}

public enum SelmerelBarCommandLinkDisplayStyle
{
    DefaultForCommand,
    TextOnly,
    TextOnlyInMenus,
    ImageAndText
}

public enum SelmerelBarControlDisplayStyle
{
    MenuBar,
    ToolBar,
    PopupMenu,
    AddRemoveButtonsPopupMenu
}

public enum SelmerelBarCustomizeMode
{
    None,
    QuickCustomize,
    DialogCustomize,
    AllowUserCustomizeNoStartup
}

public enum SelmerelBarExpanderButtonCommandPopulationStyle
{
    Custom,
    ToolBarList,
    StandardMdiWindowList
}

public enum SelmerelCommandType
{
    Button,
    PopupButton,
    RecentRepositoryPopupButton,
    ComboBox,
    TextBox,
    Label,
    ExpanderButton,
    SplitButton,
    LoginInfoButton,
    ImageAndTextButton,
    EmptySpace,
}

public enum SelmerelCorner
{
    UpperLeft,
    UpperRight,
    LowerLeft,
    LowerRight,
}

/// <summary>
/// Default is the first member with value 0, so an unassigned field of this type reads as Default
/// rather than True or False.
/// </summary>
public enum SelmerelDefaultableBoolean
{
    Default,
    True,
    False
}

public enum SelmerelDockableToolBarPosition
{
    Left,
    Top,
    Right,
    Bottom,
    Floating
}

/// <summary>
/// Each value is one bit except ElementAndChildren, 0x18, which is Element 0x08 OR Children 0x10.
/// </summary>
public enum SelmerelInvalidationLevels
{
    All = 0x00000001,
    TopLevelParent = 0x00000002,
    Parent = 0x00000004,
    Element = 0x00000008,
    Children = 0x00000010,
    ElementAndChildren = 0x00000018,
    Structural = 0x00000020,
    Level1 = 0x00000040,
    UserInterface = 0x00000080,
    Menu = 0x00000100,
    Content = 0x00000400,
    Visual = 0x00000800
}

/// <summary>
/// Measure, 0x03, includes the Arrange bit 0x01, and All, 0x0F, covers Arrange, Measure, Layout
/// 0x04 and Paint 0x08; the later values are single bits outside All.
/// </summary>
public enum SelmerelInvalidationTypes
{
    Arrange = 0x00000001,
    Measure = 0x00000003,
    Layout = 0x00000004,
    Paint = 0x00000008,
    All = 0x0000000F,
    DataState = 0x00000010,
    DefaultCommandCompatibilityTypes = 0x00000020,
    ReassignCommand = 0x00000040,
}
