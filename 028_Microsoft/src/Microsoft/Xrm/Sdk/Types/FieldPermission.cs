namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'fieldpermission' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("fieldpermission")]
	public partial class FieldPermission : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "fieldpermission";

		public FieldPermission() :
				base(EntityLogicalName)
		{
		}
	}
}
