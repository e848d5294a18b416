/*
 * Base visitor for OQL nodes. Every Visit method is an empty virtual hook, so a subclass overrides
 * only the node kinds it cares about and the others do nothing. A stack of nodes is shared through
 * Push, Pop and Peek, so a subclass can record which node encloses the one being visited. These
 * three are virtual as well.
 */
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.Oql
{
   public class OqlVisitorBase
   {
      /// <summary>
      /// Private to this class; subclasses reach it only through Push, Pop and Peek.
      /// </summary>
      readonly Stack<OqlBase> Stack = new Stack<OqlBase>();

      public virtual void Push(OqlBase expr)
      {
         Stack.Push(expr);
      }

      /// <summary>
      /// Stack&lt;T&gt;.Pop throws InvalidOperationException when the stack is empty, so each Pop
      /// needs an earlier Push.
      /// </summary>
      public virtual void Pop()
      {
         Stack.Pop();
      }

      /// <summary>
      /// Returns null on an empty stack rather than throwing, so callers at the outermost node must
      /// handle null.
      /// </summary>
      public virtual OqlBase Peek()
      {
         if (Stack.Count == 0)
            return null;
         return Stack.Peek();
      }

      public virtual void VisitIdentifier(OqlIdentifier oqlIdentifier) { }
      public virtual void VisitBinaryOperator(OqlBinaryOperator oqlBinaryOperator) { }
      public virtual void VisitFunc(OqlFunc oqlFunc) { }
      public virtual void VisitUnaryOperator(OqlUnaryOperator oqlUnaryOperator) { }
      public virtual void VisitConstant(OqlConstant oqlConstant) { }
      public virtual void VisitNullKeyword(OqlNullKeyword oqlNullKeyword) { }
      public virtual void VisitFunction(OqlFunction oqlFunction) { }
      public virtual void VisitInClause(OqlInClause oqlInClause) { }
      public virtual void VisitExistsClause(OqlExistsClause oqlExistsClause) { }
      public virtual void VisitParentheses(OqlParantheses oqlParantheses) { }
      public virtual void VisitRange(OqlRange oqlRange) { }
      public virtual void VisitList(OqlList oqlList) { }
      public virtual void VisitAlias(OqlAlias oqlAlias) { }
      public virtual void VisitElements(OqlElements oqlElements) { }
      public virtual void VisitSelect(OqlSelect oqlSelect) { }
      public virtual void VisitFrom(OqlFrom oqlFrom) { }
      public virtual void VisitWhere(OqlWhere oqlWhere) { }
      public virtual void VisitOrderIdentifier(OqlOrderIdentifier oqlOrderIdentifier) { }
      public virtual void VisitOrderByClause(OqlOrderByClause oqlOrderByClause) { }
      public virtual void VisitGroupByClause(OqlGroupByClause oqlGroupByClause) { }
      public virtual void VisitDuring(OqlDuring oqlDuring) { }
      public virtual void VisitQuery(OqlQuery oqlQuery) { }
      public virtual void VisitTimePeriod(OqlTimePeriod oqlTimePeriod) { }
      public virtual void VisitInsert(OqlInsert oqlInsert) { }
      public virtual void VisitUpdate(OqlUpdate oqlUpdate) { }
      public virtual void VisitDelete(OqlDelete oqlDelete) { }
   }
}
