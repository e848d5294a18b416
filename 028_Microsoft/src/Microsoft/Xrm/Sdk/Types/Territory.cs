namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'territory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("territory")]
	public partial class Territory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "territory";

		public Territory() :
				base(EntityLogicalName)
		{
		}
	}
}
