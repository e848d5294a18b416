using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;


namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation {

	/// <summary>
	/// Represents a <c>PythonAstItemType.TryStatement</c> Python AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class TryStatement: Statement {

		Statement elseStatement;
		IList<TryStatementExceptClause> exceptClauses;
		Statement executedStatement;
		Statement finallyStatement;

		/// <summary>
		/// Gets the ID of the item type represented by the node, which is a <c>PythonAstItemType</c> enumeration value.
		/// </summary>
		/// <value>An <c>Int32</c> value.</value>
		public override int Id { 
			get { return (int)PythonAstItemType.TryStatement; }
		}

		/// <summary>
		/// Gets or sets the statement(s) for the else clause of the expression.
		/// </summary>
		/// <value>An <see cref="Statement"/> value.</value>
		public Statement ElseStatement {
			get { return this.elseStatement; }
			set {
				if (this.elseStatement != value) {
					this.elseStatement = value;
				}
			}
		}

		/// <summary>
		/// Gets the list of except clauses.
		/// </summary>
		/// <value>An <see cref="IList`1"/> collection containing TryStatementExceptClause objects.</value>
		public IList<TryStatementExceptClause> ExceptClauses {
			get {
				if (this.exceptClauses == null)
					this.exceptClauses = new List<TryStatementExceptClause>();
				return this.exceptClauses;
			}
		}

		/// <summary>
		/// Gets whether any nodes are present in the <see cref="TryStatement.ExceptClauses"/> collection.
		/// </summary>
		/// <value>A <c>Boolean</c> value.</value>
		public bool HasExceptClauses {
			get {
				if ((this.exceptClauses != null) && (this.exceptClauses.Count > 0))
					return true;
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the testing statement.
		/// </summary>
		/// <value>An <see cref="Statement"/> value.</value>
		public Statement ExecutedStatement {
			get { return this.executedStatement; }
			set {
				if (this.executedStatement != value) {
					this.executedStatement = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the statement(s) for the finally clause of the expression.
		/// </summary>
		/// <value>An <see cref="Statement"/> value.</value>
		public Statement FinallyStatement {
			get { return this.finallyStatement; }
			set {
				this.finallyStatement = value;
			}
		}

		/// <summary>
		/// Returns an enumerator to enumerate all child nodes.
		/// </summary>
		/// <returns>An enumerator to enumerate all child nodes.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (this.ExecutedStatement != null)
				yield return this.ExecutedStatement;
			if (this.exceptClauses != null) {
				foreach (var node in this.exceptClauses) {
					if (node != null)
						yield return node;
				}
			}
			if (this.ElseStatement != null)
				yield return this.ElseStatement;
			if (this.FinallyStatement != null)
				yield return this.FinallyStatement;

		}

	}

}
