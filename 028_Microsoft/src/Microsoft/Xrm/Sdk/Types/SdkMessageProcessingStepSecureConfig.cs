namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessageprocessingstepsecureconfig' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageprocessingstepsecureconfig")]
	public partial class SdkMessageProcessingStepSecureConfig : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessageprocessingstepsecureconfig";

		public SdkMessageProcessingStepSecureConfig() :
				base(EntityLogicalName)
		{
		}
	}
}
