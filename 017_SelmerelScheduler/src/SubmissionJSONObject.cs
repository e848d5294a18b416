/*
 * Plain classes that Json.NET fills from portal responses. They hold a submission record and an
 * organization record, each with a paged wrapper. The wrapper carries a draw counter, filtered and
 * total record counts, and the data list.
 */
using System.Collections.Generic;

namespace Selmerel.Scheduler
{
	public class SubmissionJSONObject
	{
		public int FileTypeID { get; set; }
		public string FileName { get; set; }
		/// <summary>
		/// Properties typed object take whatever JSON value arrives, with no fixed shape.
		/// </summary>
		public object MappingId { get; set; }
		public int Status { get; set; }
		public string StatusDescription { get; set; }
		/// <summary>
		/// Timestamps here are kept as strings, while OrganizationJSONObject parses its own into
		/// nullable DateTime.
		/// </summary>
		public string LastActionDtTm { get; set; }
		public object FileIdentifier { get; set; }
		public int FileSize { get; set; }
		public string FileType { get; set; }
		public string FileTypeSummary { get; set; }
		public string CreatedByName { get; set; }
		public string UpdatedByName { get; set; }
		public int OrganizationID { get; set; }
		public string OrganizationName { get; set; }
		public string Notes { get; set; }
		public object ResponseFile { get; set; }
		public object Actions { get; set; }
		public int Id { get; set; }
		public string CreateDtTm { get; set; }
		public object CreatedBy { get; set; }
		public string UpdateDtTm { get; set; }
		public object UpdatedBy { get; set; }
	}

	public class SubmissionList
	{
		/// <summary>
		/// Lower-case names are kept as they stand to line up with the keys of the JSON list
		/// response.
		/// </summary>
		public int draw { get; set; }
		public int recordsFiltered { get; set; }
		public int recordsTotal { get; set; }
		/// <summary>
		/// Deserialized by SubmissionServiceClient.ReadListAsync; OrganizationList is filled the
		/// same way by ReadOrganizationListAsync.
		/// </summary>
		public List<SubmissionJSONObject> data { get; set; }
	}

	public class OrganizationJSONObject
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public string Address { get; set; }
		public string Phone { get; set; }
		public string Contact { get; set; }
		public string Email { get; set; }
		public string DomainName { get; set; }
		public bool Status { get; set; }
		public System.DateTime? CreateDtTm { get; set; }
		public string CreatedBy { get; set; }
		public System.DateTime? UpdateDtTm { get; set; }
		public string UpdatedBy { get; set; }
		public string CreatedByName { get; set; }
		public string UserId { get; set; }
		public string UpdatedByName { get; set; }
		public string FileTypeIds { get; set; }
		public bool Deleted { get; set; }
	}

	public class OrganizationList
	{
		public int draw { get; set; }
		public int recordsFiltered { get; set; }
		public int recordsTotal { get; set; }
		public List<OrganizationJSONObject> data { get; set; }
	}
}
