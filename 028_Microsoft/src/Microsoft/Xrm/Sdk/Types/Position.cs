namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'position' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("position")]
	public partial class Position : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "position";

		public Position() :
				base(EntityLogicalName)
		{
		}
	}
}
