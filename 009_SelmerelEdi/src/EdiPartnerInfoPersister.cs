/*
 * Persister typed on EdiPartnerInfo, passing null and true to the DbPersister2 base.
 */
using Selmerel.Oql;
namespace Selmerel.Edi;
public class EdiPartnerInfoPersister : DbPersister2<EdiPartnerInfo>
{
	public EdiPartnerInfoPersister() : base(null, true)
	{
	}
}
