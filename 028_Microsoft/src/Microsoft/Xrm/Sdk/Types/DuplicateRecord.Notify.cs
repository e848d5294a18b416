namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// The 'duplicaterecord' entity's constructor, logical name and the change notification
	/// events that its interfaces declare.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("duplicaterecord")]
	public partial class DuplicateRecord
	{
		public const string EntityLogicalName = "duplicaterecord";

		public DuplicateRecord() :
				base(EntityLogicalName)
		{
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
	}
}
