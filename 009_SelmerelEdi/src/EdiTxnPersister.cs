/*
 * Persister typed on EdiTxn, passing null and true to the DbPersister2 base.
 */
using Selmerel.Oql;
namespace Selmerel.Edi;
public class EdiTxnPersister : DbPersister2<EdiTxn>
{
	public EdiTxnPersister() : base(null, true)
	{
	}
}
