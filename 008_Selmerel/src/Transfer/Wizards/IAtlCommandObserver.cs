/*
 * Exposes one event, AtlCommandUpdated, that listeners subscribe to for change notices.
 */
using System;

namespace Selmerel.Transfer.Wizards
{
    public interface IAtlCommandObserver
    {
        event EventHandler AtlCommandUpdated;
    }
}
