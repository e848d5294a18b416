using Selmerel.Oql;
namespace Selmerel.Edi;
/// <summary>
/// Persister typed on the EdiFile record.
/// </summary>
public class EdiFilePersister : DbPersister2<EdiFile>
{
	public EdiFilePersister() : base(null, true)
	{
	}
}
