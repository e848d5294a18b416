namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'phonecall' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("phonecall")]
	public partial class PhoneCall : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "phonecall";

		public PhoneCall() :
				base(EntityLogicalName)
		{
		}
	}
}
