namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessageprocessingstep' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageprocessingstep")]
	public partial class SdkMessageProcessingStep : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessageprocessingstep";

		public SdkMessageProcessingStep() :
				base(EntityLogicalName)
		{
		}
	}
}
