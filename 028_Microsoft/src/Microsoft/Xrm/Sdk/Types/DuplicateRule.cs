namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'duplicaterule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("duplicaterule")]
	public partial class DuplicateRule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "duplicaterule";

		public DuplicateRule() :
				base(EntityLogicalName)
		{
		}
	}
}
