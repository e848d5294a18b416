namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessageprocessingstepimage' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageprocessingstepimage")]
	public partial class SdkMessageProcessingStepImage : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessageprocessingstepimage";

		public SdkMessageProcessingStepImage() :
				base(EntityLogicalName)
		{
		}
	}
}
