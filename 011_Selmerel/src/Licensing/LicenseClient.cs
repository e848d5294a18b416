/*
 * Talks to the licence server over REST. The outer client posts to the activation service path on
 * the licence server. A nested client on the account path handles only login. Each call builds a
 * request from a License or a client context, posts it to a named action and returns the server's
 * typed reply. GetRegistration must log in first, because it hands the returned token to the
 * helpers before it fetches the registration.
 */
using System.Security;
using Selmerel.Core;
using Selmerel.Sdk;

namespace Selmerel.Licensing
{
	public class LicenseClient : RestClientBase
	{
		private class LicenseAccountClient : RestClientBase
		{
			public LicenseAccountClient(string serverUri, string serviceUri, int timeout, bool compressed)
				: base(serverUri, serviceUri, timeout, compressed)
			{
			}

			public string Login(LoginModel login)
			{
				// Posts the login and returns only the token from the reply; other reply fields
				// are dropped.
				return Helpers.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), login).AuthToken;
			}
		}

        private LicenseAccountClient AccountClient = null;
		private const int timeout = 100;

		public LicenseClient()
			: base(LicenseConstants.LicenseURL, "api/activation", timeout)
		{
			// The account client is built once per LicenseClient and sends its requests
			// uncompressed.
			AccountClient = new LicenseAccountClient(LicenseConstants.LicenseURL, "api/account", timeout, false);
        }

        public bool Deactivate(License license)
        {
            Activation activation = new Activation(new LicenseContext(license));
            // Set before posting so the server gets a deactivation that permits a new machine; the
            // reply isn't read, so this method returns true whenever the post doesn't throw.
            activation.AllowNewMachine = true;
            Helpers.Post<Activation>("Deactivate", activation);

            return true;
        }

        public LicenseUpdateStatus Update(License license)
        {
            var registration = new Registration(new LicenseContext(license));
            // The whole licence goes inside the registration; ExtendLicense replaces the local
            // licence with the License in the reply when one is present.
            registration.License = license;
            return Helpers.Post<LicenseUpdateStatus, Registration>("Update", registration);
        }

		internal LicenseActivationStatus Activate(License license)
		{
			var context = new LicenseContext(license);
			var activation = new Activation(context);
			LicenseActivationStatus result = Helpers.Post<LicenseActivationStatus, Activation>("Activate", activation);

			return result;
		}

		internal Registration GetRegistration(LoginModel login)
		{
			var validationResult = AccountClient.Login(login);
			// The account login's token is handed to this client's helpers before the registration
			// request, so login has to run first.
			Helpers.AuthToken = validationResult;

			return Helpers.Get<Registration>(UriTemplates.BuildUri("CurrentUserRegistration"));
		}



		internal LicenseActivationStatus ActivateClient(LicenseTrackerClientContext context)
		{
			var result = Helpers.Post<LicenseActivationStatus, LicenseTrackerClientContext> ("ActivateClient", context);

			return result;
		}



		internal LicenseActivationStatus DeactivateClient(LicenseTrackerClientContext context)
		{
			var result = Helpers.Post<LicenseActivationStatus, LicenseTrackerClientContext> ("DeactivateClient", context);

			return result;
		}

		public Organization GetOrganization(string serial)
		{
			// The serial is posted as the body; ActivateClientOnline and DeactivateClient treat a
			// null reply as no organization.
			var result = Helpers.Post<Organization, string>("RegistrationOrg", serial);
			return result;
		}
	}

	public class LicenseClientDataWrapper
	{
		public LicenseInfo2 data { get; set; }

		public LicenseClientDataWrapper(LicenseInfo2 data)
		{
			this.data = data;
		}
	}
}
