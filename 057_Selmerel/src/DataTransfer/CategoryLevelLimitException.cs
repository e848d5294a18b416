/*
 * Exception that carries a message and an integer index; the tree builder throws it with index 0
 * when a level has too many categories.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

public class CategoryLevelLimitException : Exception
{
    public int index;

    public CategoryLevelLimitException(string message, int index) : base(message)
    {
        this.index = index;
    }
}
