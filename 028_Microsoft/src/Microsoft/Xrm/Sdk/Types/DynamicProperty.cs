namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'dynamicproperty' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("dynamicproperty")]
	public partial class DynamicProperty : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "dynamicproperty";

		public DynamicProperty() :
				base(EntityLogicalName)
		{
		}
	}
}
