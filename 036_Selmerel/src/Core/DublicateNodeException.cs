/*
 * An exception with no members beyond those of Exception.
 */
using System;

namespace Selmerel.Core
{
    public class DublicateNodeException : Exception
    {
        
    }
}
