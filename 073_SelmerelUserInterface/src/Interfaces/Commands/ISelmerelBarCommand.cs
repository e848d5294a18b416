/*
 * Contract for a bar command, the shared definition that command links place into bars, holding
 * name, text, image, state, tooltip, shortcuts and the bound core ICommand.
 */
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using System.Windows;
using System.Windows.Media;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Commands;

public interface ISelmerelBarCommand
{
    string                            Category             { get; set; }
    string                            Name                 { get; }
    string                            Text                 { get; set; }
    bool                              Enabled              { get; set; }
    Visibility                          Visible              { get; set; }
    /// <summary>
    /// The key that link collections and the deep search methods match against.
    /// </summary>
    string                            FullName             { get; }
    ImageSource?                      Image                { get; set; }
    bool                              StaysOpenOnClick     { get; set; }
    object?                           Tag                  { get; set; }
    string?                           ToolTipText          { get; set; }
    bool                              ToolTipEnabled       { get; set; }
    bool                              CanCustomizeCreate   { get; set; }
    ISelmerelBarKeyboardShortcutCollection KeyboardShortcuts  { get; }

    /// <summary>
    /// Produces a new link that places this command in a bar.
    /// </summary>
    ISelmerelBarCommandLink CreateCommandLink();
    Selmerel.Core.ICommand Command { get; set; }
}
