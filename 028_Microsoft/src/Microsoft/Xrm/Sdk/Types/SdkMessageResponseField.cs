namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessageresponsefield' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageresponsefield")]
	public partial class SdkMessageResponseField : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessageresponsefield";

		public SdkMessageResponseField() :
				base(EntityLogicalName)
		{
		}
	}
}
