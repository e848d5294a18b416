namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'dynamicpropertyinstance' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("dynamicpropertyinstance")]
	public partial class DynamicPropertyInstance : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "dynamicpropertyinstance";

		public DynamicPropertyInstance() :
				base(EntityLogicalName)
		{
		}
	}
}
