namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'solution' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("solution")]
	public partial class Solution : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "solution";

		public Solution() :
				base(EntityLogicalName)
		{
		}
	}
}
