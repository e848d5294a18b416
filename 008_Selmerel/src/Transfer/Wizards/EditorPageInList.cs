using System;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// One entry of a wizard's page list: the page type to construct and whether it is shown.
/// </summary>
public class EditorPageInList
{
    public Type PageType { get; set; }

    public bool IsVisible { get; set; }
}
