/*
 * Name-keyed list of project items with a linear, case-insensitive lookup that returns the first
 * position whose Name matches, or -1 when none does.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Versioning
{
    public class ProjectItemList : NamedObjectList<ProjectItem>
    {
        public int IndexOfFullPath(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (String.Compare(this[i].Name, name, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) == 0)
                    return i;
            }

            return -1;
        }
    }
}
