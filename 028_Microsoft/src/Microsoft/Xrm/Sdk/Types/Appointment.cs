namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'appointment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("appointment")]
	public partial class Appointment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "appointment";

		public Appointment() :
				base(EntityLogicalName)
		{
		}
	}
}
