/*
 * List of command links addressed by their command's full name; the extension search methods walk
 * collections of this type.
 */
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using System.Collections.Generic;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Collections
{
    public interface ISelmerelBarCommandLinkCollection : IList<ISelmerelBarCommandLink>
    {
        ISelmerelBarCommandLink this[string commandFullName] { get; }

        void                       AddRange (ISelmerelBarCommandLink[] items);
        void                       Add      (ISelmerelBarCommand command, bool beginAGroup = false);
        /// <summary>
        /// The extension search methods pass only the full name here, leaving displayText null.
        /// </summary>
        bool                       Contains (string commandFullName, string displayText = null);
        int                        IndexOf  (string commandFullName, bool visibleOnly = false, string displayText = null);
        ISelmerelBarCommandLink[]    ToArray  ();
    }
}
