/*
 * Holds one object's name together with the names of the objects it depends on, which can repeat.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    internal class DataModelDependency
    {
        public string ObjectName;

        public void AddDependsOn(string dependsOn)
        {
            DependsOn.Add(dependsOn);
        }

        public List<string> DependsOn = new List<string>();
    }
}
