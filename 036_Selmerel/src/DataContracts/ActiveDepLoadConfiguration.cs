/*
 * Plain data holder pairing a name with a prefix; no behaviour.
 */
namespace Selmerel.DataContracts
{
	public class ActiveDepLoadConfiguration
	{
		public string Name
		{
			get;
			set;
		}

		public string Prefix
		{
			get;
			set;
		}
	}
}
