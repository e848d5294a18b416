/*
 * Agent address whose equality and hash code both come from the Details string.
 */
using System.Xml.Serialization;

namespace Selmerel.Core
{
	[Serializable] 
	public class DataAgent
	{ 	
        public string Uri { get; set; }
        public int Port { get; set; }

		[XmlIgnore]
		public string Details
		{
            // An empty Uri gives an empty string, and Port 0 omits the suffix. For example, Uri
            // "host" with Port 8080 gives "host:8080".
            get { return !string.IsNullOrEmpty(Uri) ? Port == 0 ? Uri : Uri + ":" + Port.ToString() : string.Empty;  }
		}

		public override int GetHashCode()
		{
			return Details.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if((obj == null) || !obj.GetType().Equals(this.GetType()))
			{
				return false;
			}

			return Details == ((DataAgent)obj).Details;
		}
	}
}
