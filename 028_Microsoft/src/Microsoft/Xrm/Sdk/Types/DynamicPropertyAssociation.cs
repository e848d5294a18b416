namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'dynamicpropertyassociation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("dynamicpropertyassociation")]
	public partial class DynamicPropertyAssociation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "dynamicpropertyassociation";

		public DynamicPropertyAssociation() :
				base(EntityLogicalName)
		{
		}
	}
}
