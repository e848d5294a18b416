/*
 * Turns an expression string into another expression text by building a tree with
 * MonarchTreeBuilder and walking it through the inherited ExpressionWriter. Mapped functions
 * become mapped text, and identifiers become field names resolved against a report layout.
 */
using Selmerel.Core;
using Selmerel.Parsers.Monarch;
using Selmerel.RulesEngine;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer.Monarch;

internal class MonarchExpressionConverter: ExpressionWriter
{
   private readonly ReportLayout Layout;
   
   public MonarchExpressionConverter(string monarchExpression, ReportLayout layout)
   {
      // Layout is set before Process runs, because walking the tree calls Identifier, which reads
      // it.
      Layout = layout;
      var expression = MonarchTreeBuilder.BuildTree(monarchExpression);
      Process(expression);
   }

   public override void Function(AeFunction node)
   {
      if (!MonarchFunctionMap.HasMap(node.Left.Expression))
      {
         var function = JaldaLinContext.Functions.Functions.GetFunction(node.Left.Token, false).FirstOrDefault();
         if (function != null)
         {
            node.Left.Token = function.Name;
         }
         base.Function(node);
         return;
      }
      var args = PopArgs(node);
      var text = MonarchFunctionMap.GetText(node.Left.Token, args);
      if (text == null)
      {
         // The popped arguments go back on the stack in call order for the generic writer.
         foreach (var arg in args)
            ExpressionStack.Push(arg);
         base.Function(node);
         return;
      }
      ExpressionStack.Push(text);
   }

   public override void Identifier(AeIdentifier node)
   {
      if (node.ObjectType == RuleObjectType.Value)
         return;
      // A bracketed token such as "[Net Amount]" loses its first and last characters, giving "Net
      // Amount", before MakeValidName runs.
      var field = (node.Token.StartsWith("[") ? node.Token.Substring(1, node.Token.Length - 2) : node.Token);
      field = Common.MakeValidName(field);
      var fieldName = FindField(Layout, field, true, true);
      ExpressionStack.Push(fieldName ?? field);
   }

   public string FindField(BaseLayout layout, string name, bool isDefault, bool findReferenced = false)
   {
      BaseField field = layout.Fields[name, false];
      // A hit is returned bare when isDefault is true, otherwise qualified, so field Amount in
      // layout Orders gives "Orders.Amount".
      if (field != null)
         return (isDefault ? field.Name : $"{layout.Name}.{field.Name}");
      if (layout.Parent != null && findReferenced)
      {
         // Referenced layouts are searched in order with isDefault and findReferenced false, so
         // the first hit is qualified and the search goes one level deep.
         return layout.Parent.Referenced.Cast<BaseLayout>()
            .Select(referenced => FindField(referenced, name, false)).FirstOrDefault(fieldName => fieldName != null);
      }

      return null;
   }
}
