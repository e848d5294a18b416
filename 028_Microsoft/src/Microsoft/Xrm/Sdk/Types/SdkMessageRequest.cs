namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessagerequest' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessagerequest")]
	public partial class SdkMessageRequest : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessagerequest";

		public SdkMessageRequest() :
				base(EntityLogicalName)
		{
		}
	}
}
