namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bookableresourcecharacteristic' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookableresourcecharacteristic")]
	public partial class BookableResourceCharacteristic : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bookableresourcecharacteristic";

		public BookableResourceCharacteristic() :
				base(EntityLogicalName)
		{
		}
	}
}
