/*
 * Collects the request, query and response mappers for one CRUD endpoint, and Map lets each
 * applicable mapper add its maps to a dataflow document in that fixed order; CrudMapperBase holds
 * the shared endpoint info and counts as applicable by default.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class CrudMapper : List<IAddMapsToCrudFlow>
{
	public CrudMapper(DbEndpointCrudInfo crudEpInfo)
	{
		Add(new CrudRequestMapper(crudEpInfo));
		Add(new CrudQueryMapper(crudEpInfo));
		Add(new CrudResponseMapper(crudEpInfo));
	}

	public void Map(RDataflowDocument document)
	{
		foreach (IAddMapsToCrudFlow item in this.Where((IAddMapsToCrudFlow x) => x.IsApplicable))
		{
			item.AddMaps(document);
		}
	}
}
public abstract class CrudMapperBase : IAddMapsToCrudFlow
{
	public abstract void AddMaps(RDataflowDocument document);

	protected DbEndpointCrudInfo CrudEndpointInfo { get; }

	public virtual bool IsApplicable => true;

	protected CrudMapperBase(DbEndpointCrudInfo info)
	{
		CrudEndpointInfo = info;
	}
}
