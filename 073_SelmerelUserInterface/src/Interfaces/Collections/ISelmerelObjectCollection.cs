/*
 * Untyped list with bulk add, used for combo box items.
 */
using System.Collections;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Collections
{
    public interface ISelmerelObjectCollection : IList
    {
        void AddRange(ICollection collection);
    }
}
