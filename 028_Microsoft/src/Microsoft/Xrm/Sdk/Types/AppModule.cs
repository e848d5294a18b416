namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'appmodule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("appmodule")]
	public partial class AppModule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "appmodule";

		public AppModule() :
				base(EntityLogicalName)
		{
		}
	}
}
