/*
 * List of dockable toolbars that can also be looked up by key, with a non-generic CopyTo into an
 * Array.
 */
using Selmerel.UserInterface.Interfaces.BarControls;
using System;
using System.Collections.Generic;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Collections;

public interface ISelmerelBarManagerDockableToolBarCollection : IList<ISelmerelDockableToolBar>
{
    ISelmerelDockableToolBar this[string key] { get; }

    bool   Contains (string key);
    void   CopyTo   (Array array, int arrayIndex);
    int    IndexOf  (string key);
    ISelmerelDockableToolBar[] ToArray ();
}
