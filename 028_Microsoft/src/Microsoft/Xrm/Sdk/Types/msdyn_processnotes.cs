namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_processnotes' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_processnotes")]
	public partial class msdyn_processnotes : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_processnotes";

		public msdyn_processnotes() :
				base(EntityLogicalName)
		{
		}
	}
}
