namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'phonetocaseprocess' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("phonetocaseprocess")]
	public partial class PhoneToCaseProcess : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "phonetocaseprocess";

		public PhoneToCaseProcess() :
				base(EntityLogicalName)
		{
		}
	}
}
