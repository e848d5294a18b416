using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    /// <summary>
    /// Converts the component flags of a legacy server profile to the current component list.
    /// Each legacy flag that is set maps to the current component of the same name; legacy
    /// components with no current counterpart are dropped.
    /// </summary>
    public class LegacyServerComponentConvertor
    {
        private readonly LegacyServerComponentTypes _componentTypes;

        public LegacyServerComponentConvertor(LegacyServerComponentTypes componentTypes)
        {
            _componentTypes = componentTypes;
        }

        public List<ServerComponentTypes> GetUpdatedComponents()
        {
            var components = new List<ServerComponentTypes>();
            foreach (LegacyServerComponentTypes legacyType in Enum.GetValues(typeof(LegacyServerComponentTypes)))
            {
                if (legacyType == LegacyServerComponentTypes.None || legacyType == LegacyServerComponentTypes.All)
                    continue;

                if ((_componentTypes & legacyType) != legacyType)
                    continue;

                if (Enum.TryParse(legacyType.ToString(), true, out ServerComponentTypes type) &&
                    type != ServerComponentTypes.All && !components.Contains(type))
                {
                    components.Add(type);
                }
            }

            return components;
        }
    }
}
