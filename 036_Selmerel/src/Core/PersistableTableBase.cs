/*
 * Base for named persistable records: a system-generated primary key, audit user and timestamp
 * columns, status, XML-stored error information and an active flag.
 */
namespace Selmerel.Core
{
	[Serializable]
	public class PersistableTableBase : INamed
	{
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey
									   | PersistableColumnFlags.SystemGenerated)]
		public long Id { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
		public string CreatedBy { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy)]
		public string UpdatedBy { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
		public DateTime CreateDtTm { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
		public virtual DateTime UpdateDtTm { get; set; }

		public string Status { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
		public ErrorInfo ErrorInfo { get; set; }

		public bool IsActive { get; set; }

		/// <summary>
		/// Flagged not-null, yet nothing here assigns it a value, so ToString can return null.
		/// </summary>
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
		public string Name
		{
			get;
			set;
		}

		public override string ToString() => Name;

		/// <summary>
		/// The base version always returns an empty message list; it is virtual so derived types
		/// can return their own messages.
		/// </summary>
		public virtual VerificationMessageList Verify()
		{
			return new VerificationMessageList();
		}
	}
}
