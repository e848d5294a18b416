namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'savedquery' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("savedquery")]
	public partial class SavedQuery : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "savedquery";

		public SavedQuery() :
				base(EntityLogicalName)
		{
		}
	}
}
