using Selmerel.Oql;
namespace Selmerel.Edi;
/// <summary>
/// Persister typed on EdiFileInfo rather than on the EdiFile record.
/// </summary>
public class EdiFilePersister : DbPersister2<EdiFileInfo>
{
	public EdiFilePersister() : base(null, true)
	{
	}
}
