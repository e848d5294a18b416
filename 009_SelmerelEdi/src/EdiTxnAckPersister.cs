/*
 * Persister typed on EdiTxnAck, passing null and true to the DbPersister2 base.
 */
using Selmerel.Oql;
namespace Selmerel.Edi;
public class EdiTxnAckPersister : DbPersister2<EdiTxnAck>
{
	public EdiTxnAckPersister() : base(null, true)
	{
	}
}
