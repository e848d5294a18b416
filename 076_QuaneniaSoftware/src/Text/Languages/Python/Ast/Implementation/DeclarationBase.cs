using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation {
	/// <summary>Represents a DeclarationBase AST node.</summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class DeclarationBase : Statement {
		
		private BlockStatement bodyField;
		private IList<Decorator> decoratorsField;
		private SimpleName nameField;
        #region Public Properties
		
		/// <summary>Gets the unique ID for the AST node.</summary>
		/// <value>The unique ID for the AST node.</value>
		public override Int32 Id {
			get {
				return (Int32) PythonAstNodeId.DeclarationBase;
			}
		}
		
		/// <summary>Gets or sets the body.</summary>
		/// <value>The body.</value>
		public BlockStatement Body {
			get {
				return this.bodyField;
			}
			set {
				this.bodyField = value;
			}
		}
		
		/// <summary>Gets the decorators.</summary>
		/// <value>The decorators.</value>
		public IList<Decorator> Decorators {
			get {
				if ((this.decoratorsField == null))
					this.decoratorsField = new List<Decorator>();
				return this.decoratorsField;
			}
		}
		
		/// <summary>Gets the value indicating whether the Decorators collection contains items.</summary>
		/// <value>The value indicating whether the Decorators collection contains items.</value>
		public Boolean HasDecorators {
			get {
				return ((this.decoratorsField != null) 
						&& (this.decoratorsField.Count > 0));
			}
		}
		
		/// <summary>Gets or sets the name.</summary>
		/// <value>The name.</value>
		public SimpleName Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
        #endregion
		#region Methods
		/// <summary>Returns an enumerator of all the node's immediate children.</summary>
		/// <returns>An enumerator of all the node's immediate children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			
			IEnumerator<IAstNode> baseEnum = base.GetChildrenEnumerator();
			if ((baseEnum != null)) {
				while (baseEnum.MoveNext())
					yield return baseEnum.Current;
			}
			if ((this.nameField != null))
				yield return this.nameField;
			if ((this.decoratorsField != null)) {
				using (IEnumerator<Decorator> enum_ = this.decoratorsField.GetEnumerator()) {
					while (enum_.MoveNext()) {
						Decorator item = enum_.Current;
						if ((item != null))
							yield return item;
					}
				}
			}
			if ((this.bodyField != null))
				yield return this.bodyField;
		}
		#endregion
	}
	/// <summary>Represents a Decorator AST node.</summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class Decorator : AstNodeBase {
		
		private Expression expressionField;
		#region Public Properties
		
		/// <summary>Gets the unique ID for the AST node.</summary>
		/// <value>The unique ID for the AST node.</value>
		public override Int32 Id {
			get {
				return (Int32) PythonAstNodeId.Decorator;
			}
		}
		
		/// <summary>Gets or sets the expression.</summary>
		/// <value>The expression.</value>
		public Expression Expression {
			get {
				return this.expressionField;
			}
			set {
				this.expressionField = value;
			}
		}
        #endregion
		#region Methods
		/// <summary>Returns an enumerator of all the node's immediate children.</summary>
		/// <returns>An enumerator of all the node's immediate children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			
			IEnumerator<IAstNode> baseEnum = base.GetChildrenEnumerator();
			if ((baseEnum != null)) {
				while (baseEnum.MoveNext())
					yield return baseEnum.Current;
			}
			if ((this.expressionField != null))
				yield return this.expressionField;
		}
		#endregion
	}
	/// <summary>Represents a DeleteStatement AST node.</summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class DeleteStatement : Statement {
		
		private Expression expressionField;
        #region Public Properties
		
		/// <summary>Gets the unique ID for the AST node.</summary>
		/// <value>The unique ID for the AST node.</value>
		public override Int32 Id {
			get {
				return (Int32) PythonAstNodeId.DeleteStatement;
			}
		}
		
		/// <summary>Gets or sets the expression.</summary>
		/// <value>The expression.</value>
		public Expression Expression {
			get {
				return this.expressionField;
			}
			set {
				this.expressionField = value;
			}
		}
        #endregion
		#region Methods
		/// <summary>Returns an enumerator of all the node's immediate children.</summary>
		/// <returns>An enumerator of all the node's immediate children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			
			IEnumerator<IAstNode> baseEnum = base.GetChildrenEnumerator();
			if ((baseEnum != null)) {
				while (baseEnum.MoveNext())
					yield return baseEnum.Current;
			}
			if ((this.expressionField != null))
				yield return this.expressionField;
		}
		#endregion
	}
	/// <summary>Represents a DictionaryExpression AST node.</summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class DictionaryExpression : Expression {
		
		private IList<Expression> itemsField;
        #region Public Properties
		
		/// <summary>Gets the unique ID for the AST node.</summary>
		/// <value>The unique ID for the AST node.</value>
		public override Int32 Id {
			get {
				return (Int32) PythonAstNodeId.DictionaryExpression;
			}
		}
		
		/// <summary>Gets the items.</summary>
		/// <value>The items.</value>
		public IList<Expression> Items {
			get {
				if ((this.itemsField == null))
					this.itemsField = new List<Expression>();
				return this.itemsField;
			}
		}
		
		/// <summary>Gets the value indicating whether the Items collection contains items.</summary>
		/// <value>The value indicating whether the Items collection contains items.</value>
		public Boolean HasItems {
			get {
				return ((this.itemsField != null) 
						&& (this.itemsField.Count > 0));
			}
		}
        #endregion
		#region Methods
		/// <summary>Returns an enumerator of all the node's immediate children.</summary>
		/// <returns>An enumerator of all the node's immediate children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			
			IEnumerator<IAstNode> baseEnum = base.GetChildrenEnumerator();
			if ((baseEnum != null)) {
				while (baseEnum.MoveNext())
					yield return baseEnum.Current;
			}
			if ((this.itemsField != null)) {
				using (IEnumerator<Expression> enum_ = this.itemsField.GetEnumerator()) {
					while (enum_.MoveNext()) {
						Expression item = enum_.Current;
						if ((item != null))
							yield return item;
					}
				}
			}
		}
		#endregion
	}
	/// <summary>Represents a Ellipsis AST node.</summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class Ellipsis : Expression {
        #region Public Properties
		
		/// <summary>Gets the unique ID for the AST node.</summary>
		/// <value>The unique ID for the AST node.</value>
		public override Int32 Id {
			get {
				return (Int32) PythonAstNodeId.Ellipsis;
			}
		}
        #endregion
	}
	/// <summary>Represents a ExecuteStatement AST node.</summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class ExecuteStatement : Statement {
		
		private Expression codeExpressionField;
		private Expression globalsExpressionField;
		private Expression localsExpressionField;
        #region Public Properties
		
		/// <summary>Gets the unique ID for the AST node.</summary>
		/// <value>The unique ID for the AST node.</value>
		public override Int32 Id {
			get {
				return (Int32) PythonAstNodeId.ExecuteStatement;
			}
		}
		
		/// <summary>Gets or sets the code expression.</summary>
		/// <value>The code expression.</value>
		public Expression CodeExpression {
			get {
				return this.codeExpressionField;
			}
			set {
				this.codeExpressionField = value;
			}
		}
		
		/// <summary>Gets or sets the globals expression.</summary>
		/// <value>The globals expression.</value>
		public Expression GlobalsExpression {
			get {
				return this.globalsExpressionField;
			}
			set {
				this.globalsExpressionField = value;
			}
		}
		
		/// <summary>Gets or sets the locals expression.</summary>
		/// <value>The locals expression.</value>
		public Expression LocalsExpression {
			get {
				return this.localsExpressionField;
			}
			set {
				this.localsExpressionField = value;
			}
		}
        #endregion
		#region Methods
		/// <summary>Returns an enumerator of all the node's immediate children.</summary>
		/// <returns>An enumerator of all the node's immediate children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			
			IEnumerator<IAstNode> baseEnum = base.GetChildrenEnumerator();
			if ((baseEnum != null)) {
				while (baseEnum.MoveNext())
					yield return baseEnum.Current;
			}
			if ((this.codeExpressionField != null))
				yield return this.codeExpressionField;
			if ((this.globalsExpressionField != null))
				yield return this.globalsExpressionField;
			if ((this.localsExpressionField != null))
				yield return this.localsExpressionField;
		}
		#endregion
	}
	/// <summary>Represents a Expression AST node.</summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class Expression : AstNodeBase {
        #region Public Properties
		
		/// <summary>Gets the unique ID for the AST node.</summary>
		/// <value>The unique ID for the AST node.</value>
		public override Int32 Id {
			get {
				return (Int32) PythonAstNodeId.Expression;
			}
		}
        #endregion
	}
	/// <summary>Represents a ExpressionStatement AST node.</summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class ExpressionStatement : Statement {
		
		private Expression expressionField;
        #region Public Properties
		
		/// <summary>Gets the unique ID for the AST node.</summary>
		/// <value>The unique ID for the AST node.</value>
		public override Int32 Id {
			get {
				return (Int32) PythonAstNodeId.ExpressionStatement;
			}
		}
		
		/// <summary>Gets or sets the expression.</summary>
		/// <value>The expression.</value>
		public Expression Expression {
			get {
				return this.expressionField;
			}
			set {
				this.expressionField = value;
			}
		}
        #endregion
		#region Methods
		/// <summary>Returns an enumerator of all the node's immediate children.</summary>
		/// <returns>An enumerator of all the node's immediate children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			
			IEnumerator<IAstNode> baseEnum = base.GetChildrenEnumerator();
			if ((baseEnum != null)) {
				while (baseEnum.MoveNext())
					yield return baseEnum.Current;
			}
			if ((this.expressionField != null))
				yield return this.expressionField;
		}
		#endregion
	}
}
