namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_timeoffcalendar' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_timeoffcalendar")]
	public partial class msdyn_timeoffcalendar : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_timeoffcalendar";

		public msdyn_timeoffcalendar() :
				base(EntityLogicalName)
		{
		}
	}
}
