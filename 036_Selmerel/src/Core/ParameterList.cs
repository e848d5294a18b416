/*
 * Serializable named list of Parameter items, built on NamedObjectList without added members.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class ParameterList : NamedObjectList<Parameter>
    {
        public ParameterList() { }
    }
}
