/*
 * Root query node. Every clause is created up front except Skip, which stays null until set.
 * Accept visits Select, From, Where, GroupBy, OrderBy and Skip in that order, then calls Query.
 */
using System;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlQuery : AqlBase
{
	public AqlFrom From = new AqlFrom();
	public AqlGroupBy GroupBy = new AqlGroupBy();
	public AqlOrderBy OrderBy = new AqlOrderBy();
	public AqlSelect Select = new AqlSelect();
	public AqlSkip Skip;
	public AqlWhere Where = new AqlWhere();

	public override void Accept(AqlVisitorBase visitor)
	{
		Select?.Accept(visitor);
		From?.Accept(visitor);
		Where?.Accept(visitor);
		GroupBy?.Accept(visitor);
		OrderBy?.Accept(visitor);
		Skip?.Accept(visitor);
		visitor.Query(this);
	}
}
