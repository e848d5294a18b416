namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessageresponse' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageresponse")]
	public partial class SdkMessageResponse : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessageresponse";

		public SdkMessageResponse() :
				base(EntityLogicalName)
		{
		}
	}
}
