/*
 * Describes a package by name with optional extra feature names, a legacy-features flag and time
 * and server settings; the constructors chain, each adding one argument.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
	public class PackageInfo
	{
		public List<string> AdditionalFeatures { get; } = new List<string>();

		public PackageInfo(string name)
		{
			Name = name;
		}

		public PackageInfo(string name, List<string> additionalFeatures) : this(name)
		{
			// Replaces the initial empty list with the caller's list, null included.
			AdditionalFeatures = additionalFeatures;
		}

		public PackageInfo(string name, List<string> additionalFeatures, bool enableLegacy)
			: this(name, additionalFeatures)
		{
			EnableLegacyFeatures = enableLegacy;
		}

		public bool EnableLegacyFeatures { get; set; }

		public bool OverrideSystemTime { get; set; }
		public DateTime SystemTimeOverride { get; set; }

		public bool EnabledEmbeddedServer { get; set; }

		public string Name { get; set; }
	}
}
