namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'fieldsecurityprofile' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("fieldsecurityprofile")]
	public partial class FieldSecurityProfile : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "fieldsecurityprofile";

		public FieldSecurityProfile() :
				base(EntityLogicalName)
		{
		}
	}
}
