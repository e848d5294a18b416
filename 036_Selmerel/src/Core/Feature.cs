/*
 * Defines a named on/off feature and a list that reads and writes features by name.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
	public class Feature
	{
		public string Name { get; set; }
		public bool Enabled { get; set; }

		public override bool Equals(object obj)
		{
			// Equality looks only at Name, so two features with different Enabled values count as
			// equal.
			if (!(obj is Feature o))
			{
				return false;
			}
			return o.Name == Name;
		}

		public override int GetHashCode()
		{
			if (Name != null)
				return Name.GetHashCode();
			return base.GetHashCode();
		}
	}

	public class FeatureList : List<Feature>
	{
		public bool this[string featureName]
		{
			get
			{
				// First throws InvalidOperationException when no feature has this exact,
				// case-sensitive name; with duplicates the first match wins.
				return this.Where(f => f.Name == featureName).First().Enabled;
			}

			set
			{
				// Setting a missing name appends a new Feature, and setting an existing one
				// updates it in place.
				Feature feature = this.Where(f => f.Name == featureName).FirstOrDefault();
				if (feature is null)
				{
					Add(new Feature{Name=featureName, Enabled=value});
				}
				else
				{
					feature.Enabled = value;
				}
			}
		}
	}
}
