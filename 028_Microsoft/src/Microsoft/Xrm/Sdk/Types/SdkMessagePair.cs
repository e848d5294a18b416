namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessagepair' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessagepair")]
	public partial class SdkMessagePair : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessagepair";

		public SdkMessagePair() :
				base(EntityLogicalName)
		{
		}
	}
}
