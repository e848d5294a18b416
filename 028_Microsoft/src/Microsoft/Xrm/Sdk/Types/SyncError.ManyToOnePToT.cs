/*
 * Gives the SyncError entity typed navigation properties for its many-to-one links. Nearly all of
 * them go through the one lookup column regardingobjectid, and two go through the owner columns
 * owninguser and owningteam. Each getter reads the related record from the base Entity's
 * related-entity store under a relationship schema name. Each setter stores a new record under
 * that same name, and the store call sits between an OnPropertyChanging and an OnPropertyChanged
 * call that carry the property's name. Only the self-referencing link passes an entity role, and
 * the two owner links have no setter.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	#warning Combining System.Xml.Serialization and System.Runtime.Serialization attributes may result in undesirable serialization behavior. Learn more at http://go.microsoft.com/fwlink/?LinkId=613492
	
	/// <summary>
	/// Stores information about data synchronization errors.
	/// </summary>
	public partial class SyncError : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Links to the Product this error is about. It shares the regardingobjectid column with
		/// every other regarding property here, so the relationship schema name, not the column, is
		/// what keeps each property's stored record apart.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Product_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Product Product_SyncErrors {
			get {
				// Reads from the base Entity's related-entity store keyed by "Product_SyncErrors".
				// A null role is enough because Product and SyncError are different entity types,
				// so there is no question which end of the link this record is on.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Product>("Product_SyncErrors", null);
			}
			set {
				// OnPropertyChanging is raised before the store is updated and OnPropertyChanged
				// after it. A listener that reads the property during the first call therefore
				// still sees the old record, and during the second call it sees the new one.
				OnPropertyChanging("Product_SyncErrors");
				// The value is stored under exactly the string the getter reads. The two strings
				// must stay identical, or a product set here would not come back from the getter.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Product>("Product_SyncErrors", null, value);
				OnPropertyChanged("Product_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a ProductAssociation through regardingobjectid. The property name and the
		/// relationship string are the same, so the notification name and the store key match, as
		/// they do for most properties in this class.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProductAssociation_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ProductAssociation ProductAssociation_SyncErrors {
			get {
				// The type argument only decides the type the getter hands back. The lookup itself
				// uses just the relationship name and the null role.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductAssociation>("ProductAssociation_SyncErrors", null);
			}
			set {
				OnPropertyChanging("ProductAssociation_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductAssociation>("ProductAssociation_SyncErrors", null, value);
				OnPropertyChanged("ProductAssociation_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a ProductPriceLevel through regardingobjectid. It has its own key,
		/// "ProductPriceLevel_SyncErrors", in both accessors.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProductPriceLevel_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ProductPriceLevel ProductPriceLevel_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>("ProductPriceLevel_SyncErrors", null);
			}
			set {
				// The setter passes the value straight through, null included, and does no
				// checking of its own between the two notifications.
				OnPropertyChanging("ProductPriceLevel_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>("ProductPriceLevel_SyncErrors", null, value);
				OnPropertyChanged("ProductPriceLevel_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a ProductSubstitute. It uses the same null-role get and set pattern as the
		/// other product-related properties.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProductSubstitute_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ProductSubstitute ProductSubstitute_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSubstitute>("ProductSubstitute_SyncErrors", null);
			}
			set {
				OnPropertyChanging("ProductSubstitute_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSubstitute>("ProductSubstitute_SyncErrors", null, value);
				OnPropertyChanged("ProductSubstitute_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Publisher, one more record type that the shared regardingobjectid column can
		/// point at. It is stored under its own relationship key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Publisher_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Publisher Publisher_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Publisher>("Publisher_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Publisher_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Publisher>("Publisher_SyncErrors", null, value);
				OnPropertyChanged("Publisher_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a Queue through regardingobjectid. Both accessors use the key
		/// "Queue_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Queue_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Queue Queue_SyncErrors
		{
			get
			{
				// Returns whatever the store holds under the Queue key. It is not tied to what is
				// stored under the separate QueueItem key below.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>("Queue_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("Queue_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>("Queue_SyncErrors", null, value);
				OnPropertyChanged("Queue_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a QueueItem. Its key differs from the Queue key above, so a queue and a queue
		/// item are kept in separate related-entity slots even though both map to
		/// regardingobjectid.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QueueItem_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.QueueItem QueueItem_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QueueItem>("QueueItem_SyncErrors", null);
			}
			set {
				OnPropertyChanging("QueueItem_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QueueItem>("QueueItem_SyncErrors", null, value);
				OnPropertyChanged("QueueItem_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Quote as the regarding record, under the key "Quote_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Quote_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Quote Quote_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Quote_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_SyncErrors", null, value);
				OnPropertyChanged("Quote_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a QuoteClose. Its key is separate from the Quote key, so the two links can each
		/// be set without touching the other's slot.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QuoteClose_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.QuoteClose QuoteClose_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteClose>("QuoteClose_SyncErrors", null);
			}
			set {
				OnPropertyChanging("QuoteClose_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteClose>("QuoteClose_SyncErrors", null, value);
				OnPropertyChanged("QuoteClose_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a QuoteDetail, which is the third quote-related property. It has its own key in
		/// both accessors and in the notification names.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QuoteDetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.QuoteDetail QuoteDetail_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteDetail>("QuoteDetail_SyncErrors", null);
			}
			set {
				OnPropertyChanging("QuoteDetail_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteDetail>("QuoteDetail_SyncErrors", null, value);
				OnPropertyChanged("QuoteDetail_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a RatingModel through regardingobjectid, under the key
		/// "RatingModel_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RatingModel_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.RatingModel RatingModel_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("RatingModel_SyncErrors", null);
			}
			set {
				OnPropertyChanging("RatingModel_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("RatingModel_SyncErrors", null, value);
				OnPropertyChanged("RatingModel_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a RatingValue. The getter and setter both use "RatingValue_SyncErrors", so
		/// these two rating properties never share a slot.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RatingValue_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.RatingValue RatingValue_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("RatingValue_SyncErrors", null);
			}
			set {
				OnPropertyChanging("RatingValue_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("RatingValue_SyncErrors", null, value);
				OnPropertyChanged("RatingValue_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a RecurringAppointmentMaster through regardingobjectid. The relationship string
		/// repeats the full type name in the attribute, in both accessors and in both
		/// notifications.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RecurringAppointmentMaster_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster RecurringAppointmentMaster_SyncErrors
		{
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("RecurringAppointmentMaster_SyncErrors", null);
			}
			set {
				OnPropertyChanging("RecurringAppointmentMaster_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("RecurringAppointmentMaster_SyncErrors", null, value);
				OnPropertyChanged("RecurringAppointmentMaster_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Report as the regarding record, under the key "Report_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Report_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Report Report_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Report>("Report_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Report_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Report>("Report_SyncErrors", null, value);
				OnPropertyChanged("Report_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a ReportCategory. Its key is distinct from the Report key above, even though
		/// the names start the same.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ReportCategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ReportCategory ReportCategory_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ReportCategory>("ReportCategory_SyncErrors", null);
			}
			set {
				OnPropertyChanging("ReportCategory_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ReportCategory>("ReportCategory_SyncErrors", null, value);
				OnPropertyChanged("ReportCategory_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Resource through regardingobjectid, under the key "Resource_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Resource_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Resource Resource_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Resource>("Resource_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Resource_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Resource>("Resource_SyncErrors", null, value);
				OnPropertyChanged("Resource_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a ResourceGroup. It follows the same pattern as Resource but is stored under
		/// its own key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ResourceGroup_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ResourceGroup ResourceGroup_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceGroup>("ResourceGroup_SyncErrors", null);
			}
			set {
				OnPropertyChanging("ResourceGroup_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceGroup>("ResourceGroup_SyncErrors", null, value);
				OnPropertyChanged("ResourceGroup_SyncErrors");
			}
		}
		
		/// <summary>
		/// The relationship string starts in lower case, while the type is ResourceSpec. The
		/// attribute, getter, setter and notifications all repeat that exact spelling, and the
		/// getter and setter must keep agreeing for a set value to be read back.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("resourcespec_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ResourceSpec resourcespec_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceSpec>("resourcespec_SyncErrors", null);
			}
			set {
				OnPropertyChanging("resourcespec_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceSpec>("resourcespec_SyncErrors", null, value);
				OnPropertyChanged("resourcespec_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Role through regardingobjectid, under the key "Role_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Role_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Role Role_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Role>("Role_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Role_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Role>("Role_SyncErrors", null, value);
				OnPropertyChanged("Role_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a RollupField as the regarding record. It uses the key "RollupField_SyncErrors"
		/// throughout.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RollupField_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.RollupField RollupField_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RollupField>("RollupField_SyncErrors", null);
			}
			set {
				OnPropertyChanging("RollupField_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RollupField>("RollupField_SyncErrors", null, value);
				OnPropertyChanged("RollupField_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a SalesLiterature. Here the relationship string keeps the type's
		/// capitalisation.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesLiterature_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SalesLiterature SalesLiterature_SyncErrors
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiterature>("SalesLiterature_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("SalesLiterature_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiterature>("SalesLiterature_SyncErrors", null, value);
				OnPropertyChanged("SalesLiterature_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a SalesLiteratureItem, but the key is spelled all in lower case. Any edit to
		/// the string has to be made in the attribute, the getter, the setter and both
		/// notifications together.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("salesliteratureitem_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SalesLiteratureItem salesliteratureitem_SyncErrors
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiteratureItem>("salesliteratureitem_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("salesliteratureitem_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiteratureItem>("salesliteratureitem_SyncErrors", null, value);
				OnPropertyChanged("salesliteratureitem_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a SalesOrder through regardingobjectid, under the key "SalesOrder_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesOrder_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SalesOrder SalesOrder_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SalesOrder_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_SyncErrors", null, value);
				OnPropertyChanged("SalesOrder_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a SalesOrderDetail. Its key is separate from the SalesOrder key above.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesOrderDetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SalesOrderDetail SalesOrderDetail_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrderDetail>("SalesOrderDetail_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SalesOrderDetail_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrderDetail>("SalesOrderDetail_SyncErrors", null, value);
				OnPropertyChanged("SalesOrderDetail_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a SavedQuery as the regarding record, under the key "SavedQuery_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SavedQuery_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SavedQuery SavedQuery_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SavedQuery>("SavedQuery_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SavedQuery_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SavedQuery>("SavedQuery_SyncErrors", null, value);
				OnPropertyChanged("SavedQuery_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a SavedQueryVisualization, which has its own key distinct from SavedQuery.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SavedQueryVisualization_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SavedQueryVisualization SavedQueryVisualization_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SavedQueryVisualization>("SavedQueryVisualization_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SavedQueryVisualization_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SavedQueryVisualization>("SavedQueryVisualization_SyncErrors", null, value);
				OnPropertyChanged("SavedQueryVisualization_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a Service through regardingobjectid. The getter and setter both use
		/// "Service_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Service_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Service Service_SyncErrors
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("Service_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("Service_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("Service_SyncErrors", null, value);
				OnPropertyChanged("Service_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a ServiceAppointment. Its key is separate from the Service key, although the
		/// names overlap.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ServiceAppointment_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ServiceAppointment ServiceAppointment_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("ServiceAppointment_SyncErrors", null);
			}
			set {
				OnPropertyChanging("ServiceAppointment_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("ServiceAppointment_SyncErrors", null, value);
				OnPropertyChanged("ServiceAppointment_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a SharePointDocumentLocation as the regarding record. The full type name is
		/// reused as the key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SharePointDocumentLocation_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation SharePointDocumentLocation_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation>("SharePointDocumentLocation_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SharePointDocumentLocation_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation>("SharePointDocumentLocation_SyncErrors", null, value);
				OnPropertyChanged("SharePointDocumentLocation_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a SharePointSite through regardingobjectid, under the key
		/// "SharePointSite_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SharePointSite_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SharePointSite SharePointSite_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointSite>("SharePointSite_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SharePointSite_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointSite>("SharePointSite_SyncErrors", null, value);
				OnPropertyChanged("SharePointSite_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Site. Its key "Site_SyncErrors" does not collide with the SharePointSite key
		/// above.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Site_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Site Site_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("Site_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Site_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("Site_SyncErrors", null, value);
				OnPropertyChanged("Site_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to an SLA through regardingobjectid. The all-capital spelling is kept in every use
		/// of the key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SLA_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SLA SLA_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("SLA_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SLA_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("SLA_SyncErrors", null, value);
				OnPropertyChanged("SLA_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to an SLAItem, which has its own key next to the SLA one.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SLAItem_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SLAItem SLAItem_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLAItem>("SLAItem_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SLAItem_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLAItem>("SLAItem_SyncErrors", null, value);
				OnPropertyChanged("SLAItem_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to an SLAKPIInstance. It is the third SLA-prefixed link, and it too is stored
		/// under a distinct key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SLAKPIInstance_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SLAKPIInstance SLAKPIInstance_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLAKPIInstance>("SLAKPIInstance_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SLAKPIInstance_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLAKPIInstance>("SLAKPIInstance_SyncErrors", null, value);
				OnPropertyChanged("SLAKPIInstance_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a SocialActivity as the regarding record, under the key
		/// "SocialActivity_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SocialActivity_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SocialActivity SocialActivity_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialActivity>("SocialActivity_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SocialActivity_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialActivity>("SocialActivity_SyncErrors", null, value);
				OnPropertyChanged("SocialActivity_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a SocialProfile. Its key is separate from the SocialActivity key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SocialProfile_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SocialProfile SocialProfile_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialProfile>("SocialProfile_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SocialProfile_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialProfile>("SocialProfile_SyncErrors", null, value);
				OnPropertyChanged("SocialProfile_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Solution through regardingobjectid. Both accessors use the key
		/// "Solution_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Solution_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Solution Solution_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Solution>("Solution_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Solution_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Solution>("Solution_SyncErrors", null, value);
				OnPropertyChanged("Solution_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Subject as the regarding record. The key follows the usual pattern of type
		/// name plus "_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Subject_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Subject Subject_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Subject>("Subject_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Subject_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Subject>("Subject_SyncErrors", null, value);
				OnPropertyChanged("Subject_SyncErrors");
			}
		}

		/// <summary>
		/// Links one SyncError to another through regardingobjectid. Unlike the others it has no
		/// RelationshipSchemaName attribute, and its property name differs from the key
		/// "SyncError_SyncErrors" that its accessors use.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Microsoft.Xrm.Sdk.Types.SyncError ReferencingSyncError_SyncErrors
		{
			get {
				// Both ends of this relationship are SyncError, so the Referencing role is passed
				// to choose the side where this record holds the lookup. A null role, as used
				// elsewhere, would not say which end is meant.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SyncError>("SyncError_SyncErrors", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
			set {
				// The notifications carry the property name "ReferencingSyncError_SyncErrors",
				// while the store uses "SyncError_SyncErrors". Here, unlike the other properties,
				// the change name and the store key differ.
				OnPropertyChanging("ReferencingSyncError_SyncErrors");
				// The getter reads with the Referencing role, so the setter has to store with that
				// same role for a value it sets to be read back.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SyncError>("SyncError_SyncErrors", Microsoft.Xrm.Sdk.EntityRole.Referencing, value);
				OnPropertyChanged("ReferencingSyncError_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to the owning user through the owninguser column. There is no setter, so the owner
		/// cannot be assigned through this property; it can only be read from whatever record the
		/// entity already holds under "SystemUser_SyncError".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SystemUser_SyncError")]
		public Microsoft.Xrm.Sdk.Types.SystemUser SystemUser_SyncError {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("SystemUser_SyncError", null);
			}
		}
		
		/// <summary>
		/// This second SystemUser property is for a user as the regarding record. It differs from
		/// the owner link above in its column, in its key (which ends in the plural), and in having
		/// a setter.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SystemUser_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.SystemUser SystemUser_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("SystemUser_SyncErrors", null);
			}
			set {
				OnPropertyChanging("SystemUser_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("SystemUser_SyncErrors", null, value);
				OnPropertyChanged("SystemUser_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Task through regardingobjectid, under the key "Task_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Task_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Task Task_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Task>("Task_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Task_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Task>("Task_SyncErrors", null, value);
				OnPropertyChanged("Task_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to the owning team through the owningteam column. Like the owning-user link it is
		/// read-only, and its key "team_SyncError" starts in lower case.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_SyncError")]
		public Microsoft.Xrm.Sdk.Types.Team team_SyncError {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("team_SyncError", null);
			}
		}
		
		/// <summary>
		/// Links to a Team as the regarding record under "Team_SyncErrors". The key differs from
		/// the owning-team key above by its capital letter and plural ending, so the two must not
		/// be swapped when editing.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Team_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Team Team_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("Team_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Team_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("Team_SyncErrors", null, value);
				OnPropertyChanged("Team_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a TeamTemplate through regardingobjectid. Its key is separate from both Team
		/// keys.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("TeamTemplate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.TeamTemplate TeamTemplate_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TeamTemplate>("TeamTemplate_SyncErrors", null);
			}
			set {
				OnPropertyChanging("TeamTemplate_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TeamTemplate>("TeamTemplate_SyncErrors", null, value);
				OnPropertyChanged("TeamTemplate_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Template as the regarding record, under the key "Template_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Template_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Template Template_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Template>("Template_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Template_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Template>("Template_SyncErrors", null, value);
				OnPropertyChanged("Template_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Territory through regardingobjectid. The getter and setter share
		/// "Territory_SyncErrors".
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Territory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Territory Territory_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Territory>("Territory_SyncErrors", null);
			}
			set {
				OnPropertyChanging("Territory_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Territory>("Territory_SyncErrors", null, value);
				OnPropertyChanged("Territory_SyncErrors");
			}
		}
		
		/// <summary>
		/// Links to a Topic, but the key is spelled "topic_SyncErrors" in lower case. The getter,
		/// setter and notifications must all keep that spelling.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topic_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Topic topic_SyncErrors {
			get {
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Topic>("topic_SyncErrors", null);
			}
			set {
				OnPropertyChanging("topic_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Topic>("topic_SyncErrors", null, value);
				OnPropertyChanged("topic_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a TopicHistory under an all-lower-case key. It is one of five topic-related
		/// properties, each with its own slot.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topichistory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.TopicHistory topichistory_SyncErrors
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicHistory>("topichistory_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("topichistory_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicHistory>("topichistory_SyncErrors", null, value);
				OnPropertyChanged("topichistory_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a TopicModel. The key "topicmodel_SyncErrors" is lower case, like the other
		/// topic keys.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topicmodel_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.TopicModel topicmodel_SyncErrors
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModel>("topicmodel_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("topicmodel_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModel>("topicmodel_SyncErrors", null, value);
				OnPropertyChanged("topicmodel_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a TopicModelConfiguration. Its lower-case key is distinct from the topicmodel
		/// key, even though it begins with the same letters.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topicmodelconfiguration_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.TopicModelConfiguration topicmodelconfiguration_SyncErrors
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModelConfiguration>("topicmodelconfiguration_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("topicmodelconfiguration_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModelConfiguration>("topicmodelconfiguration_SyncErrors", null, value);
				OnPropertyChanged("topicmodelconfiguration_SyncErrors");
			}
		}

		/// <summary>
		/// Links to a TopicModelExecutionHistory, under the key
		/// "topicmodelexecutionhistory_SyncErrors". It uses the same null-role get and set pattern
		/// as every non-self-referencing link here.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topicmodelexecutionhistory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory topicmodelexecutionhistory_SyncErrors
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory>("topicmodelexecutionhistory_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("topicmodelexecutionhistory_SyncErrors");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory>("topicmodelexecutionhistory_SyncErrors", null, value);
				OnPropertyChanged("topicmodelexecutionhistory_SyncErrors");
			}
		}
	}
}
#pragma warning restore CS1591
