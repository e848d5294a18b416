namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'theme' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("theme")]
	public partial class Theme : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "theme";

		public Theme() :
				base(EntityLogicalName)
		{
		}
	}
}
