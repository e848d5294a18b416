/*
 * Checks and rewrites a parsed AQL query once the base visitor has set up the interpreter for the
 * FROM model. RunVisitor builds an expression type checker on that interpreter and lets the query
 * dispatch back into Query and Select. Query requires ORDER BY with TOP or SKIP, and Select
 * expands wildcards, rejects computed columns and rewrites primitive collections. Failures are
 * raised as AqlException at the offending text range.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;


namespace Selmerel.Parsers.Aql;

public class AqlTypeChecker : AqlVisitorBase
{
  private AeVisitorBase _expressionVisitor;
  public AqlTypeChecker(IQueryMetaProvider model) : base(model)
  {
  }

  public override AeVisitorBase ExpressionVisitor => _expressionVisitor;

  protected override void RunVisitor(AqlBase query)
  {
    // Built here rather than in the constructor because Interpreter is only assigned once Process
    // has declared the model tree.
    _expressionVisitor = new AqlExpressionTypeCheckVisitor(Interpreter);
    query.Accept(this);
  }

  public override void Query(AqlQuery query)
  {
    if (query.Select?.Top != null || query.Skip != null)
    {
      // An ORDER BY with zero items is treated the same as having none.
      if (query.OrderBy == null || query.OrderBy.Items.Count == 0)
      {
        throw new AqlException(query.TextRange,
          "A query containing TOP or SKIP must also have an ORDER BY Clause.");
      }
    }

    base.Query(query);
  }

  public override void Select(AqlSelect select)
  {
    // ToArray snapshots the wildcards first, since the loop body removes from and adds to
    // select.Items, which would break a live enumeration.
    select.Items.OfType<AqlSelectItemWildCard>().ToArray().ForEach(item =>
    {
      if (item.Prefix?.ObjectType == RuleObjectType.Element)
      {
        throw new AqlException(item.TextRange, "Wild cards are not supported for fields.");
      }

      var wildCardObjectPath = GetMetaPath(item.Prefix);

      // Expanded columns are appended at the end, not at the wildcard's position: for SELECT a, *,
      // b the list becomes a, b and then the expansion.
      select.Items.Remove(item);
      var selectItems = item.ExpandWildCard(wildCardObjectPath, Interpreter.Context.Default.Meta);
      selectItems.ForEach(selectItem => ExpressionVisitor.Process(selectItem.Expression as AeIdentifier));

      select.Items.AddRange(selectItems);
    });
    if (select.Items.OfType<AqlSelectItem>().Any(item => item.Expression is not AeIdentifier and not AeMemberAccess and not AeConstant))
    {
      throw new AqlException(select.Items.OfType<AqlSelectItem>().Where(item => item.Expression is not AeIdentifier and not AeMemberAccess and not AeConstant).ToList().FirstOrDefault().Expression.TextRange, "SELECT can only contain elements or constant values. Expressions are not supported at this time.");
    }

    // Items that resolve to something other than a value or element must pass
    // ProcessCollectionColumns, which throws for anything but a primitive collection.
    foreach (var item in select.Items.OfType<AqlSelectItem>().Where(item => item.Expression.ObjectType != RuleObjectType.Value && item.Expression.ObjectType != RuleObjectType.Element))
    {
      ProcessCollectionColumns(item);
    }

    base.Select(select);
  }

  private void ProcessCollectionColumns(AqlSelectItem item)
  {
    if (item.Expression.ObjectType == RuleObjectType.Collection && item.Expression.Meta.IsPrimitiveValueCollection())
    {
      if (DataModel as IDataModelInfo is { IsVirtualModel: true })
      {
        throw new AqlException(item.TextRange, $"'{item.Expression?.Expression}' Collection columns are not currently supported in selmerel data models.");
      }
      else
      {
        // A primitive collection column is rewritten as its Value member and run through the
        // expression visitor again, replacing the original expression on the item.
        item.Expression = new AeMemberAccess(item.Expression, new AeIdentifier("Value"));
        ExpressionVisitor.Process(item.Expression);
      }
    }
    else
    {
      throw new AqlException(item.TextRange, $"Invalid expression '{item.Expression?.Expression}' in select ");
    }
  }

  private ObjectPath GetMetaPath(AeExpression wildCardObjectPath)
  {
    // A wildcard with no prefix, such as a bare *, expands from the model's default root object.
    return wildCardObjectPath?.Path ?? new ObjectPath(Interpreter.Context.Default.Meta);
  }
}
