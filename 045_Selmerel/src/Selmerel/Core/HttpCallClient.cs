namespace Selmerel.Core
{
	using System;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Collections.Generic;
	using Selmerel.Localization;

	/// <summary>
	/// Http call wrapper
	/// </summary>
	public class HttpCallClient
	{
		private const string contentType = "text/plain";
		/// <summary>
		/// List of custom headers
		/// </summary>
		public List<NameValue> CustomHeaders = new List<NameValue>();
		/// <summary>
		/// Construcor for HttpCallClient
		/// </summary>
		public HttpCallClient()
		{
			EndPoint = "";
			Method = HttpVerb.GET;
			ContentType = contentType;
			PostData = "";
		}
		/// <summary>
		/// Construcor for HttpCallClient
		/// </summary>
		public HttpCallClient(string endpoint)
		{
			EndPoint = endpoint;
			Method = HttpVerb.GET;
			ContentType = contentType;
			PostData = "";
		}
		/// <summary>
		/// Construcor for HttpCallClient
		/// </summary>
		public HttpCallClient(string endpoint, HttpVerb method)
		{
			EndPoint = endpoint;
			Method = method;
			ContentType = contentType;
			PostData = "";
		}
		/// <summary>
		/// Construcor for HttpCallClient
		/// </summary>
		public HttpCallClient(string endpoint, HttpVerb method, string postData)
		{
			EndPoint = endpoint;
			Method = method;
			ContentType = contentType;
			PostData = postData;
		}

		/// <summary>
		/// Http EndPoint
		/// </summary>
		public string EndPoint { get; set; }
		/// <summary>
		/// Http method - GET/POST/PUT/DELETE
		/// </summary>
		public HttpVerb Method { get; set; }
		/// <summary>
		/// Content type
		/// </summary>
		public string ContentType { get; set; }
		/// <summary>
		/// Data to be posted as a CallString
		/// </summary>
		public string PostData { get; set; }
		/// <summary>
		/// Http request maker
		/// </summary>
		/// <returns>Response as a string</returns>
		public string MakeRequest()
		{
			return MakeRequest("");
		}

		/// <summary>
		/// Http request maker
		/// </summary>
		/// <returns>Response as a string</returns>
		public string MakeRequest(string parameters)
		{
			var request = (HttpWebRequest)WebRequest.Create(EndPoint + parameters);
			request.Method = Method.ToString();
			// Stays zero for requests without a body; replaced by the byte count only when
			// PostData is written below.
			request.ContentLength = 0;
			request.ContentType = ContentType;

			if (CustomHeaders.Count > 0)
			{
				foreach (NameValue nameValue in CustomHeaders)
				{
					// HttpWebRequest rejects restricted headers such as Content-Type here; those
					// must be set through the request properties.
					request.Headers.Add(nameValue.Name, nameValue.Value);
				}
			}
			// A body is sent only for POST and PUT; PostData is ignored for GET and DELETE.
			if (!string.IsNullOrEmpty(PostData) && ((Method == HttpVerb.POST || Method == HttpVerb.PUT)))
			{
				// Latin-1 gives one byte per character, so ContentLength equals PostData.Length;
				// characters outside Latin-1 are replaced.
				byte[] bytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(PostData);
				request.ContentLength = bytes.Length;

				using (Stream requestStream = request.GetRequestStream())
				{
					requestStream.Write(bytes, 0, bytes.Length);
				}
			}

			using (var response = (HttpWebResponse)request.GetResponse())
			{
				var responseValue = string.Empty;

				// Any status other than 200, including other 2xx codes, is raised as an error.
				if (response.StatusCode != HttpStatusCode.OK)
				{
					throw new ApplicationException(string.Format(Localizable.Messages.RequestFailed_ReceivedHTTPP0.Text, response.StatusCode));
				}

				// grab the response
				using (Stream responseStream = response.GetResponseStream())
				{
					if (responseStream != null)
					{
						using (var reader = CPStreamReader.Create(responseStream))
						{
							responseValue = reader.ReadToEnd();
						}
					}
				}

				return responseValue;
			}
		}

		/// <summary>
		/// Checks if the internet connection is active.
		/// This method sends a ping to the given host (or a default host) and gets back a pong(reply).
		/// </summary>
		/// <returns>Returns true if internet connection is active, else returns false</returns>
		public static bool CheckInternetConnectivity(string host = null)
		{
			try
			{
				var ping = new System.Net.NetworkInformation.Ping();

				// padding data packet with zeros
				var pingHost = host ?? Localizable.Strings.selmerel_com;
				var data = new byte[32];
				// Timeout is in milliseconds; a 32-byte zero payload is sent with default options.
				int timeout = 1000;
				var pingOptions = new System.Net.NetworkInformation.PingOptions();

				return ping.Send(pingHost, timeout, data, pingOptions).Status == System.Net.NetworkInformation.IPStatus.Success;
			}
			catch (Exception)
			{
				// Any failure, such as an unresolvable host, is reported as no connectivity.
				return false;
			}
		}
	}
}
