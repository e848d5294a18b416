/*
 * Talks to the submission portal over HTTP with a bearer token. Connect posts a password grant to
 * the token endpoint and stores the deserialized Token. The list readers then GET JSON with that
 * token and deserialize it into SubmissionList or OrganizationList. Connect must succeed before
 * any read, because the readers dereference the stored token. Every request is announced as an
 * info server event, and failures are reported as error events before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;

namespace Selmerel.Scheduler
{
	public class SubmissionServiceClient
	{
		private string Url { get; set; }
		private Token Token { get; set; }

		public SubmissionServiceClient(string url)
		{
			this.Url = url;
		}

		/// <summary>
		/// Returns false when the token request fails, because the empty body then deserializes to
		/// null.
		/// </summary>
		public bool Connect(string userName, string password)
		{
			bool success = true;

			string jsonText = GetTokenText(Url, userName, password);

			this.Token = JsonConvert.DeserializeObject<Token>(jsonText);

			if (this.Token == null)
			{
				success = false;
			}

			return success;
		}

		private string GetTokenText(string url, string userName, string password)
		{
			// Example: a base of portal/api and one of portal/api/ both give portal/api/token,
			// since the slash is never doubled.
			string tokenEndPoint = url.EndsWith("/") ? url : url + "/";
			var content = new FormUrlEncodedContent(new[]
			{
					new KeyValuePair<string, string>("grant_type", "password"),
					new KeyValuePair<string, string>("username", userName.Trim()),
					new KeyValuePair<string, string>("Password", password.Trim())
			});

			using (var client = new HttpClient())
			{
				HttpResponseMessage message = PostRequest(tokenEndPoint + "token", content, client);
				if (message.IsSuccessStatusCode)
				{
					return message.Content.ReadAsStringAsync().Result;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		private HttpResponseMessage GetData(string url, string token)
		{
			using (var client = new HttpClient())
			{
				// A blank token sends the request with no Authorization header.
				if (!string.IsNullOrWhiteSpace(token))
				{
					client.DefaultRequestHeaders.Clear();
					client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
				}
				return SendRequest(url, client);
			}
		}

		private static HttpResponseMessage PostRequest(string url, FormUrlEncodedContent content, HttpClient client)
		{
			JaldaLinContext.Host.RaiseServerEvent(new ServerEvent
			{
				Severity = ServerEventSeverity.Info,
				Message = string.Format(Localizable.Messages.MakingCallToP0.Text, url)
			});

			try
			{
				// .Result blocks the caller until the POST completes; failures surface wrapped in
				// AggregateException and are rethrown after the error event.
				return client.PostAsync(url, content).Result;
			}
			catch (Exception ex)
			{
				JaldaLinContext.Host.RaiseServerEvent(new ServerEvent
				{
					Severity = ServerEventSeverity.Error,
					Message = string.Format(Localizable.Messages.ErrorMakingCallToP0.Text, url),
					ErrorInfo = new ErrorInfo(ex)
				});
				throw;
			}

		}

		private static HttpResponseMessage SendRequest(string url, HttpClient client)
		{
			JaldaLinContext.Host.RaiseServerEvent(new ServerEvent
			{
				Severity = ServerEventSeverity.Info,
				Message = string.Format(Localizable.Messages.MakingCallToP0.Text, url)
			});

			try
			{
				// ResponseContentRead makes the call wait until the whole body is buffered.
				return client.GetAsync(url, HttpCompletionOption.ResponseContentRead).Result;
			}
			catch (Exception ex)
			{
				JaldaLinContext.Host.RaiseServerEvent(new ServerEvent
				{
					Severity = ServerEventSeverity.Error,
					Message = string.Format(Localizable.Messages.ErrorMakingCallToP0.Text, url),
					ErrorInfo = new ErrorInfo(ex)
				});
				throw;
			}
		}

		public async Task<SubmissionList> ReadListAsync(string endpoint)
		{
			// The endpoint is appended to Url without adding a slash, unlike GetTokenText, and is
			// used exactly as given, so any {0} placeholder must already be filled in.
			var res = JsonConvert.DeserializeObject<SubmissionList>(await GetData(Url + endpoint, this.Token.access_token).Content.ReadAsStringAsync());

			return res;
		}

		public async Task<OrganizationList> ReadOrganizationListAsync()
		{
			// Only SubmissionList and OrganizationList have map entries, so a lookup for any other
			// type would throw KeyNotFoundException.
			string url = ObjectURLMap.Map[typeof(OrganizationList)].List;

			var res = JsonConvert.DeserializeObject<OrganizationList>(await GetData(Url + url, this.Token.access_token).Content.ReadAsStringAsync());

			return res;
		}
	}

	internal class Token
	{
		public string access_token { get; set; }
		public string token_type { get; set; }
		public int expires_in { get; set; }
		public string userName { get; set; }
		/// <summary>
		/// The .issued and .expires keys are not valid C# identifiers, so JsonProperty maps them by
		/// name.
		/// </summary>
		[JsonProperty(".issued")]
		public string issued { get; set; }

		[JsonProperty(".expires")]
		public string expires { get; set; }
	}

	static class ObjectURLMap
	{
		public static Dictionary<System.Type, UrlCRUDGroup> Map;

		/// <summary>
		/// Filled once by the static constructor; only List is set, so Create, Read, Update and
		/// Delete stay null.
		/// </summary>
		static ObjectURLMap()
		{
			Map = new Dictionary<System.Type, UrlCRUDGroup>();

			Map.Add(typeof(SubmissionList), new UrlCRUDGroup("api/Submission/GetRecentSubmissions/{0}"));
			Map.Add(typeof(OrganizationList), new UrlCRUDGroup("api/OrganizationList"));
		}
	}

	class UrlCRUDGroup
	{
		public UrlCRUDGroup(string list)
		{
			this.List = list;
		}

		public string List { get; set; }
		public string Create { get; set; }
		public string Read { get; set; }
		public string Update { get; set; }
		public string Delete { get; set; }
	}
}
