namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'letter' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("letter")]
	public partial class Letter : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "letter";

		public Letter() :
				base(EntityLogicalName)
		{
		}
	}
}
