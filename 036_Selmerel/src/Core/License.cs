/*
 * Holds a stored license record and small status types around it: License keeps identity, dates,
 * limits, a 12-slot settings array and a FeatureList, and exposes the features as a name-to-flag
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
	public class License
	{
		public const string CURRENT_VERSION = "1.0";

		public string ServerUrl { get; set; }

		public License()
		{
			// Every new License starts at CURRENT_VERSION; an object initializer or deserializer
			// can overwrite it afterwards.
			Version = CURRENT_VERSION;
		}

		public string Version { get; set; }

		[Parameterize(14, IsMasked = true)] public string Path { get; set; }

		[Parameterize(18, IsMasked = true)] public string Key { get; set; }

		[Parameterize(20, IsMasked = true)] public string Username { get; set; }

		public string Organization { get; set; }
		public Guid? RemoteOrganizationId { get; set; }
		public bool IsRemoteOrganizationCreated { get; set; }
		public bool IsActivated { get; set; }
		public string ActivationCode { get; set; }

		[Parameterize(33, IsMasked = true)] public string MachineName { get; set; }

		public DateTime GracePeriod { get; set; } = DateTime.MinValue;
		public DateTime TrialPeriod { get; set; } = DateTime.MinValue;

		public int PackageIndex { get; set; }

		public DateTime ExpirationDate { get; set; }
		public int ClientLimit { get; set; }
		/// <summary>
		/// An int here, whereas LicenseInfo2.Tier is a string.
		/// </summary>
		public int Tier { get; set; }

		public bool[] Settings { get; set; } = new bool[12];

		public FeatureList Features { get; set; } = new FeatureList();

		public Dictionary<string, bool> GetFeatures()
		{
			// ToDictionary throws ArgumentException if two features share a Name and
			// ArgumentNullException if a Name is null.
			return Features.ToDictionary(i => i.Name, i => i.Enabled);
		}

		public void SetDictionary(FeatureList features)
		{
			// Stores the caller's list itself, not a copy.
			Features = features;
		}
	}

	public class LicenseTracker
	{
		public List<LicenseActivationStart> ActivationStart { get; set; } =
			new List<LicenseActivationStart>();
	}

	public class LicenseActivationStart
	{
		public string Key { get; set; }
		public DateTime DateRegistered { get; set; }
	}

	public class LicenseActivationStatus
	{
		public bool IsValid { get; set; }

		public string Message { get; set; }
	}

	public class LicenseUpdateStatus
	{
		public bool IsValid { get; set; }

		public string Message { get; set; }

		public License License { get; set; }
	}
}
