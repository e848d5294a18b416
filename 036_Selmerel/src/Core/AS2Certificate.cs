/*
 * Persisted record keyed by AS2ID that links an AS2 partner to a client certificate through its
 * numeric id.
 */
namespace Selmerel.Core
{
	[PersistableTable]
	public class AS2Certificate
	{
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
		public string AS2ID { get; set; }

		/// <summary>
		/// This property has no PersistableColumn attribute, unlike the other two.
		/// </summary>
		public string PartnerURL { get; set; }

		[PersistableColumn]
		[System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(ClientCertificate))]
		public long ClientCertificateId { get; set; }
	}
}
