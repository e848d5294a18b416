namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'subject' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("subject")]
	public partial class Subject : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "subject";

		public Subject() :
				base(EntityLogicalName)
		{
		}
	}
}
