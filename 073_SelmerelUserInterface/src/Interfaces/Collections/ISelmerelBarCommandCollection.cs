/*
 * List of bar commands that can also be found by full name, as exposed through
 * ISelmerelBarManager.Commands.
 */
using Selmerel.UserInterface.Interfaces.Commands;
using System.Collections.Generic;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Collections
{
    public interface ISelmerelBarCommandCollection : IList<ISelmerelBarCommand>
    {
        /// <summary>
        /// Lookup goes by the command's full name rather than by list position.
        /// </summary>
        ISelmerelBarCommand this[string fullName] { get; }

        void                  AddRange (ISelmerelBarCommand[] items);
        bool                  Contains (string fullName);
        int                   IndexOf  (string fullName);
        ISelmerelBarCommand[]   ToArray  ();
    }
}
