namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'displaystring' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("displaystring")]
	public partial class DisplayString : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "displaystring";

		public DisplayString() :
				base(EntityLogicalName)
		{
		}
	}
}
