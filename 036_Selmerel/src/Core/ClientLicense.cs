/*
 * Holds license state as plain data: LicenseInfo2 wraps a License together with flags, dates,
 * limits, identity text and a feature map, and LicenseLoginInfo carries a user and password that
 * ToLoginModel turns into a LoginModel. Nothing here computes or checks values.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
	public class LicenseInfo2
	{
		/// <summary>
		/// The embedded License has its own MachineName with the same Parameterize(33, IsMasked =
		/// true) marking as MachineName below.
		/// </summary>
		public License License { get; set; }

		public bool IsProduction { get; set; }
		public bool IsTrial { get; set; }
		public bool IsFullTrial { get; set; }
		public bool IsExpired { get; set; }
		public bool IsExpiring { get; set; }

		public bool IsActivated { get; set; }
		public DateTime BetaHardStopDate { get; set; }

		public DateTime ExpirationDate { get; set; }
		public DateTime GracePeriod { get; set; }
		public DateTime TrialPeriod { get; set; }
		public DateTime ExpiredGracePeriod { get; set; }

		[Parameterize(17, IsMasked = true)]
		public string LicenseKey { get; set; }

		public int LicenseFileVersion { get; set; }
		public string LicensedToPerson { get; set; }
		public string LIcensedToCompany { get; set; }
		public int RecordCountLimit { get; set; }
		public int TransferCountLimit { get; set; }

		public bool IsApiLicense { get; set; }
		public bool IsNonprodLicense { get; set; }

		[Parameterize(26, IsMasked = true)]
		public int CPULimit { get; set; }

		[Parameterize(28, IsMasked = true)]
		public int ClientLimit { get; set; }

		public bool AllowEmbeddedServer { get; set; }

		public string RestrictionText { get; set; }
		public bool IsOemLicense { get; set; }

		[Parameterize(33, IsMasked = true)] public string MachineName { get; set; }

		[Parameterize(35, IsMasked = true)]
		public string Tier { get; set; }

		[Parameterize(37, IsMasked = true)]
		public int MaxConcurrentJobs { get; set; }

		[Parameterize(39, IsMasked = true)]
		public int MaxDeployedJobs { get; set; }

		[Parameterize(41, IsMasked = true)]
		public string PackageName { get; set; }

		/// <summary>
		/// Unlike License.Settings, which starts as a 12-element array, this one is null until
		/// something assigns it.
		/// </summary>
		public bool[] Settings { get; set; }

		/// <summary>
		/// Same shape as the dictionary License.GetFeatures builds from its FeatureList.
		/// </summary>
		public Dictionary<string, bool> Features { get; set; }
		public string OfflineActivationCode { get; set; }
	}

	public class LicenseLoginInfo
	{
		public string Password;
		public string User;

		public LoginModel ToLoginModel()
		{
			// Copies both fields into a new LoginModel, so later reassigning User or Password here
			// does not change the returned model.
			return new LoginModel { Password = Password, User = User };
		}
	}
}
