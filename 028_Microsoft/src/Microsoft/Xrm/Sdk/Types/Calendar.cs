namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'calendar' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("calendar")]
	public partial class Calendar : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "calendar";

		public Calendar() :
				base(EntityLogicalName)
		{
		}
	}
}
