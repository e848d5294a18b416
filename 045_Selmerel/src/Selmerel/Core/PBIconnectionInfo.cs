namespace Selmerel.Core
{
	using System;
	using System.Data;
	using System.Collections.Generic;
	using Selmerel.Localization;
	using System.Text.RegularExpressions;
	using System.Threading.Tasks;
	using Microsoft.IdentityModel.Clients.ActiveDirectory;
	using System.Linq;
	using System.Xml.Serialization;

	/// <summary>
	/// Power BI connection information
	/// </summary>
	public class PBIconnectionInfo
	{
		[XmlAttribute]
		public int ConnectionTimeOut = 90000;
		[XmlAttribute]
		private static PBIconnectionInfo instance;
		public static string MruTagName = "PowerBIConnection";
		private static readonly object padlock = new object();

		/// <summary>
		/// Authentication token
		/// </summary>
		[XmlAttribute]
		public string Token { get; set; }

		/// <summary>
		/// Token expire date
		/// </summary>
		[XmlAttribute]
		public string ExpireOnDate
		{
			get
			{
				return ExpireOn.ToString();
			}
		}

		/// <summary>
		/// User Client Id
		/// </summary>
		[XmlAttribute]
		public string clientID { get; set; }
		/// <summary>
		/// Dataset to Add/Update Data
		/// </summary>
		[XmlAttribute]
		public string datasetId { get; set; }
		/// <summary>
		/// Table into which data is to be added
		/// </summary>
		[XmlAttribute]
		public string TableName { get; set; }

		/// <summary>
		/// Name of the dataset
		/// </summary>
		[XmlAttribute]
		public string DatasetName { get; set; }

		/// <summary>
		/// Create a new dataset
		/// </summary>
		[XmlAttribute]
		public bool IsCreateNewDataset { get; set; }

		/// <summary>
		/// Token expire date
		/// </summary>
		public DateTimeOffset ExpireOn { get; set; }

		/// <summary>
		/// Instance for singleton implementation
		/// </summary>
		public static PBIconnectionInfo Instance
		{
			get
			{
				// The lock makes concurrent first calls share a single instance.
				lock (padlock)
				{
					if (instance == null)
					{
						instance = new PBIconnectionInfo();
					}
					return instance;
				}
			}
		}


		/// <summary>
		/// Get Authentication Token from AzureAD
		/// </summary>
		public Task<AuthenticationResult> AcquireToken(string clientId)
		{
			string authority = "https://login.windows.net/common/";
			string resource = "https://analysis.windows.net/powerbi/api";
			string redirectUri = "https://login.live.com/oauth20_desktop.srf";
			var context = new AuthenticationContext(authority);

			// Later sign-ins use the authority of the first cached token rather than the common
			// endpoint.
			if (context.TokenCache.ReadItems().Any())
			{
				context = new AuthenticationContext(context.TokenCache.ReadItems().First().Authority.ToString());
			}

			var uri = new Uri(redirectUri);

			var platformParameters = new PlatformParameters(PromptBehavior.Auto, null);

			try
			{
				var asyncToken = context.AcquireTokenAsync(resource, clientId, uri, platformParameters);
				// Waiting blocks until sign-in finishes, so the returned task is already
				// complete; token and expiry go to the shared Instance, not to this object.
				var authResult = asyncToken.GetAwaiter().GetResult();
				Instance.Token = authResult.AccessToken;
				Instance.ExpireOn = authResult.ExpiresOn;
				return asyncToken;
			}
			catch (AdalException ex)
			{
				throw new CPException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Json String to DataTable Converter
		/// </summary>
		public static DataTable JsonStringToDataTable(string jsonString)
		{
			DataTable table = new DataTable();
			// Splitting is purely textual: values must not contain commas, braces, brackets or
			// "},{", and quotes, spaces and line breaks are stripped from names and values.
			string[] tmpArray = Regex.Split(jsonString.Replace("[", "").Replace("]", ""), "},{");
			List<string> columnNames = new List<string>();

			//Get column names
			foreach (string item in tmpArray)
			{
				// Column names come from the first object only; the outer loop always breaks after
				// one pass.
				foreach (string item1 in Regex.Split(tmpArray[0].Replace("{", "").Replace("}", ""), ","))
				{
					try
					{
						int idx = item1.IndexOf(":");
						// idx - 1 drops the closing quote before the colon: "\"id\":5" gives idx
						// 4, Substring(0, 3) is "\"id", leaving "id".
						string columnName = item1.Substring(0, idx - 1).Replace("\"", "").Replace("\n", "").Replace("\r", "").Replace(" ", "");
						if (!columnNames.Contains(columnName))
						{
							columnNames.Add(columnName);
						}
					}
					catch (Exception)
					{
						throw new Exception(string.Format(Localizable.Messages.ErrorParsingColumnNameP0.Text, item1));
					}
				}
				break;
			}

			foreach (string columnName in columnNames)
			{
				table.Columns.Add(columnName);
			}

			foreach (string item in tmpArray)
			{
				string[] arr = Regex.Split(item.Replace("{", "").Replace("}", ""), ",");
				// Each object yields arr.Length / column count rows; e.g. 6 fields over 3 columns
				// gives 2 rows.
				for (int i = 0; i < arr.Length / table.Columns.Count; i++)
				{
					DataRow rw = table.NewRow();
					int vlCount = i * table.Columns.Count;
					int itCount = 0;
					for (int k = vlCount; k < arr.Length; k++)
					{
						itCount++;
						if (itCount <= table.Columns.Count)
						{
							// A field that fails to parse or names an unknown column leaves that
							// cell unset instead of failing the row.
							try
							{

								int idx = arr[k].IndexOf(":");
								string colname = arr[k].Substring(0, idx - 1).Replace("\"", "").Replace("\n", "").Replace("\r", "").Replace(" ", "");
								string Value = arr[k].Substring(idx + 1).Replace("\"", "").Replace("\n", "").Replace("\r", "").Replace(" ", "");
								rw[colname] = Value;
							}
							catch (Exception)
							{
							}
						}
						else
						{
							itCount = 0;
							break;
						}
					}
					table.Rows.Add(rw);
				}
			}
			return table;
		}

		/// <summary>
		/// Saves the connection into MRU
		/// </summary>
		private static void SaveConnection()
		{
			// Always stores the shared Instance under MruTagName.
			JaldaLinContext.Client.UserContext.AddMruInstance(MruTagName, XmlConverter.ClassObjectToXml(Instance), string.Empty);
		}
	}
}
