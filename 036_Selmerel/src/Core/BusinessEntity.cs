/*
 * Describes a business entity: its contact details, the users that belong to it, and its workflow,
 * submission statuses, user operations, target flows and mappings.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

[PersistableTable]
public class BusinessEntity: PersistableBase
{
	public string ContactName { get; set; }
	public string Address{ get; set; }
	public string Email { get; set; }
	public string Phone { get; set; }
	public string Fax { get; set; }
	
	[PersistableColumnIgnore]
	public List<AUser> Users { get; set; } = new List<AUser>();
	
	[PersistableColumnIgnore]
	public string MasterProcessWorkflow { get; set; }
	
	/// <summary>
	/// These two are public fields rather than properties, and unlike the other lists they carry no
	/// ignore attribute; all the lists start empty rather than null.
	/// </summary>
	public List<SubmissionStatus> SubmissionStatuses = new List<SubmissionStatus>();
	public List<UserOperation> UserOperations =  new List<UserOperation>();
	
	[PersistableColumnIgnore]
	public List<TargetFlow> DestFlows { get; set; } = new List<TargetFlow>();
	
	[PersistableColumnIgnore]
	public List<Mapping> Mappings { get; set; } = new List<Mapping>();
}
