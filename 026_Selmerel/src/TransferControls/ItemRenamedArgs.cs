/*
 * Event data carrying the path of a renamed item and the name it was given.
 */
using System;
using Selmerel.Core;

namespace Selmerel.TransferControls;

public class ItemRenamedArgs : EventArgs
{
    public ObjectPath Item;
    public string NewName;
}
