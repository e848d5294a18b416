/*
 * Base for visitors over a parsed AQL query, with empty per-clause hooks for subclasses to
 * override. Process must run first. It resolves the FROM name to a meta object tree through the
 * data model. It then builds an interpreter that allows child paths, declares the tree under its
 * own name, and calls RunVisitor. Subclasses can rely on Interpreter only from that point.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql
{
  public abstract class AqlVisitorBase
  {
    protected readonly IQueryMetaProvider DataModel;
    protected NetInterpreter Interpreter;

    protected AqlVisitorBase(IQueryMetaProvider model)
    {
      DataModel = model;
    }

    public void Process(AqlQuery query)
    {
      // Null when the query has no FROM object; the value is passed to the data model as is.
      var modelName = query.From?.FromObject?.Token;
      IMetaObject tree;
      try
      {
        tree = DataModel.GetMetaObjectTree(modelName);
      }
      catch (CPException)
      {
        throw new AqlException(query.From.FromObject.TextRange, string.Format(Localizable.Messages.EntityP0DoesNotExistInTheModel.Text, modelName));
      }

      // A new interpreter per call, so declarations from an earlier query do not carry over.
      Interpreter = new NetInterpreter(false);
      Interpreter.Options.AllowChildrenInPaths = true;
      Interpreter.Declare(tree.Name, tree, true);
      
      RunVisitor(query);
    }

    /// <summary>
    /// Empty here; subclasses override it to walk the query after the interpreter is ready.
    /// </summary>
    protected virtual void RunVisitor(AqlBase expr)
    {
    }

    public virtual void Select(AqlSelect select)
    {
    }

    public virtual void From(AqlFrom from)
    {
    }

    public virtual void Where(AqlWhere where)
    {
    }

    public virtual void OrderItem(AqlOrderItem orderItem)
    {
    }

    public virtual void OrderBy(AqlOrderBy orderBy)
    {
    }
    
    public virtual void GroupBy(AqlGroupBy groupBy)
    {
    }

    public virtual void GroupByItem(AqlGroupByItem groupByItem)
    {
    }

    public virtual void Query(AqlQuery query)
    {
    }

    public virtual void SelectItem(AqlSelectItem item)
    {
    }

    public virtual void SelectItemWildCard(AqlSelectItemWildCard item)
    {
    }

    public virtual void SelectItemDoubleWildCard(AqlSelectItemDoubleWildCard item)
    {
    }

    public virtual void SelectItemCount(AqlSelectItemWildCount item)
    {
    }

    protected virtual void Expression(AeExpression expression)
    {
    }

    public abstract AeVisitorBase ExpressionVisitor { get; }

    public virtual void Insert(AqlInsert aqlInsert)
    {
    }

    public virtual void Top(AqlTop top)
    {
    }

    public virtual void Skip(AqlSkip skip)
    {
    }
  }
}
