/*
 * Declares the same string-argument OnGraphAssigned event that IModelInfoProcessor declares.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
    public interface IProvidesGraph
    {
        event EventHandler<string> OnGraphAssigned;
    }
}
