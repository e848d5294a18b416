using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Ast;
using System.Collections;
using System.Collections.Generic;
namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "23.1.4.0")]
	public class TypeAnnotationExpression : Expression
	{
		private Expression childExpression;
		public override int Id { get { return 14056; } }
    public Expression ChildExpression
		{
			get
			{
				return childExpression;
			}
			set
			{
				childExpression = value;
			}
		}
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			IEnumerator<IAstNode> e = base.GetChildrenEnumerator();
			if (e != null)
			{
				while (e.MoveNext())
					yield return e.Current;
			}
			if (childExpression != null)
				yield return childExpression;
		}
	}
}
