/*
 * Contract for one placement of a bar command inside a bar, carrying its own grouping, display
 * style, enabled state, image, text and visibility.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using System.Windows.Media;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.CommandLinks
{
    public interface ISelmerelBarCommandLink
    {
        bool                            BeginAGroup  { get; set; }
        SelmerelBarCommandLinkDisplayStyle DisplayStyle { get; set; }
        ISelmerelBarCommand                CommandCore   { get; }
        SelmerelDefaultableBoolean         Enabled       { get; set; }
        ImageSource?                     Image         { get; set; }
        string                           Text          { get; set; }
        bool                             Visible       { get; set; }

        /// <summary>
        /// FindMainMenuCommandLink clones top-level links through this before walking deeper.
        /// </summary>
        ISelmerelBarCommandLink Clone  ();
        bool                  GetEnabled();
    }
}
