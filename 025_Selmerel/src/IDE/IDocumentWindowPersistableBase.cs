/*
 * File-based document window that exposes the persistable object it currently edits.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.IDE
{
    public interface IDocumentWindowPersistableBase: IDocumentWindowFile
    {
        IPersistable CurrentInstance { get; set; }
    }
}
