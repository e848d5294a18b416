/*
 * Name-keyed list of string properties. SetValue updates an existing entry in place or adds a new
 * one. GetValue throws KeyNotFoundException for an unknown name, while GetValueOrDefault returns
 * null, indistinguishable from a stored null.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Versioning
{
    public class ProjectPropertyList : NamedObjectList<ProjectProperty>
    {
        public void SetValue(string name, string value)
        {
            if (TryGet(name, out var property))
            {
                property.Value = value;
            }
            else
            {
                this[name] = new ProjectProperty { Name = name, Value = value };
            }
        }

        public string GetValue(string name)
        {
            if (!TryGet(name, out var property))
            {
                throw new KeyNotFoundException();
            }

            return property.Value;
        }

        public string GetValueOrDefault(string name)
        {
            return !TryGet(name, out var property) ? null : property.Value;
        }
    }
}
