namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'characteristic' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("characteristic")]
	public partial class Characteristic : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "characteristic";

		public Characteristic() :
				base(EntityLogicalName)
		{
		}
	}
}
