namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'equipment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("equipment")]
	public partial class Equipment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "equipment";

		public Equipment() :
				base(EntityLogicalName)
		{
		}
	}
}
