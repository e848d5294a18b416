namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessagefilter' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessagefilter")]
	public partial class SdkMessageFilter : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessagefilter";

		public SdkMessageFilter() :
				base(EntityLogicalName)
		{
		}
	}
}
