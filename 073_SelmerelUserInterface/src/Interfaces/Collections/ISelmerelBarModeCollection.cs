/*
 * List of mode names with bulk add, array copy and export.
 */
using System;
using System.Collections.Generic;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Collections;

public interface ISelmerelBarModeCollection : IList<string>
{
    void   AddRange (string[] items);
    void   CopyTo   (Array array, int arrayIndex);

    string[] ToArray ();
}
