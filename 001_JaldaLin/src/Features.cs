/*
 * Base for switch sets that adds runtime-named on/off entries beside the bool properties of
 * subclasses. RegisterFeature and SetFeature return the object itself so calls can be chained.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public abstract class Features
    {
        public class Feature
        {
            public string Name;
            public bool Value;
        }

        /// <summary>
        /// Stays null until the first RegisterFeature, and GetRegisteredFeatures then returns null,
        /// which callers check.
        /// </summary>
        private List<Feature> _registeredFeatures;

        public List<Feature> GetRegisteredFeatures()
        {
            return _registeredFeatures;
        }

        /// <summary>
        /// Duplicate names are not checked, so registering a name twice adds two entries.
        /// </summary>
        public Features RegisterFeature(string name)
        {
            if (_registeredFeatures == null)
                _registeredFeatures = new List<Feature>();
            var feature = new Feature()
            {
                Name = name,
                Value = false
            };
            _registeredFeatures.Add(feature);
            return this;
        }

        /// <summary>
        /// Does nothing if no entries exist. An unknown name breaks into an attached debugger and
        /// changes nothing. Names match case-sensitively.
        /// </summary>
        public Features SetFeature(string name, bool value)
        {
            if (_registeredFeatures == null)
                return this;

            var feature = _registeredFeatures.FirstOrDefault(f => f.Name.Equals(name));
            if (feature != null)
                feature.Value = value;
            else
                System.Diagnostics.Debugger.Break();
            return this;
        }
    }
}
