namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sdkmessagerequestfield' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessagerequestfield")]
	public partial class SdkMessageRequestField : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sdkmessagerequestfield";

		public SdkMessageRequestField() :
				base(EntityLogicalName)
		{
		}
	}
}
