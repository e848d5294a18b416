using System;

namespace Selmerel.Core;

/// <summary>
/// Attribute class used to specify the properties that can define the properties of the pages in the
/// Wizard.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class PagePropertiesAttribute : Attribute
{
    public PagePropertiesAttribute() { }

    /// <summary>
    /// A null tooltip falls back to the title. An empty string is kept as given.
    /// </summary>
    public PagePropertiesAttribute(string title, string imageName = null, string tooltip = null, int width = 0)
    {
        Title = title;
        ImageName = imageName;
        Tooltip = tooltip;
        // A width of 0 is passed through unchanged; how it is interpreted is up to the wizard that
        // reads this attribute.
        Width = width;

        if (tooltip == null)
        {
            Tooltip = title;
        }
    }

    /// <summary>
    /// Gets or sets the title of the page to be displayed when the Wizard is loaded.
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Gets or sets the name of the Embedded Image. Note: The image should always have an extension
    /// of 48x48.png.
    /// </summary>
    /// <example>
    /// [PageProperties("Welcome to the wizard!", "Greetings")]
    /// will point to the Image named Greetings48x48.png present (as Embedded Resource) in the Assembly
    /// containing the Wizard Pages.
    /// </example>
    public string ImageName { get; set; }

    /// <summary>
    /// Gets or sets the text to be used as ToolTip while hovering the mouse on the ImageName.
    /// </summary>
    public string Tooltip { get; set; }

    /// <summary>
    /// Gets or sets the Page's Width and Height.
    /// </summary>
    public int Width { get; set; }
}
