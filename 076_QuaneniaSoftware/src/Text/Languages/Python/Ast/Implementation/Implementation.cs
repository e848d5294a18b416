namespace  QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Parsing;

	/// <summary>
	/// Represents a 'for in' statement.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class ForStatement : global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement
	{
						
		/// <summary>
		/// The fields are declared alphabetically. The order that tree walking sees is set only by
		/// GetChildrenEnumerator, never by the order of these fields.
		/// </summary>
		private global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression _elementExpression;
		/// <summary>
		/// A null else statement means the loop has no else clause, and it then adds no child to
		/// the walk.
		/// </summary>
		private global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement _elseStatement;
		private global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression _enumerableExpression;
		/// <summary>
		/// IsAsync is a plain flag. It adds no child node and never appears in tree walking.
		/// </summary>
		private bool _isAsync;
		private global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement _loopStatement;
		
		/// <summary>
		/// Gets the node ID within the language.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Int32"/> indicating the node's ID within the language.
		/// </returns>
		public override int Id
		{
			get
			{
				// This ID is a fixed per-type constant. Code that identifies nodes by ID breaks if
				// it changes. The next type shown uses 14026, and GeneratorExpression skips to
				// 14028.
				return 14025;
			}
		}
				
		/// <summary>
		/// Gets or sets the <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression"/> to iterate.
		/// </summary>
		/// <returns>
		/// A <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression"/> to iterate.
		/// </returns>
		public global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression ElementExpression
		{
			get {
				return _elementExpression;
			}
			set {
				_elementExpression = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement"/> to execute if no exceptions are thrown.
		/// </summary>
		/// <returns>
		/// A <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement"/> to execute.
		/// </returns>
		public global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement ElseStatement
		{
			get {
				return _elseStatement;
			}
			set {
				_elseStatement = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression"/> of which elements to iterate.
		/// </summary>
		/// <returns>
		/// A <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression"/> of which elements to iterate.
		/// </returns>
		public global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression EnumerableExpression
		{
			get {
				return _enumerableExpression;
			}
			set {
				_enumerableExpression = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the statement is an async variant.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Boolean"/> indicating whether the statement is an async variant.
		/// </returns>
		public bool IsAsync
		{
			get {
				return _isAsync;
			}
			set {
				_isAsync = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement"/> to execute in the for loop body.
		/// </summary>
		/// <returns>
		/// A <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement"/> to execute.
		/// </returns>
		public global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement LoopStatement
		{
			get {
				return _loopStatement;
			}
			set {
				_loopStatement = value;
			}
		}

		/// <summary>
		/// Enumerates created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.Generic.IEnumerator`1"/> for enumerating created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </returns>
		protected override global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> GetChildrenEnumerator()
		{
			// Base-class children are always yielded first, so a walker sees inherited children
			// before any of this node's own parts.
			global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					{ yield return baseEnumerator.Current; }
			}
			
			// The children follow the fixed order element, enumerable, loop body, else. This is
			// not the order of the declared fields, so a walk that depends on source order relies
			// on this sequence. Unset parts are skipped, so a bare loop with no else clause yields
			// three children, not four.
			if (this._elementExpression != null)
				{ yield return this._elementExpression; }
			
			if (this._enumerableExpression != null)
				{ yield return this._enumerableExpression; }
			
			if (this._loopStatement != null)
				{ yield return this._loopStatement; }
			
			if (this._elseStatement != null)
				{ yield return this._elseStatement; }
			
		}
				
	}

	/// <summary>
	/// Represents a 'from ...import' statement.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class FromImportStatement : global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement
	{
						
		/// <summary>
		/// Identifiers has no setter. Callers fill the list in place, and the node keeps that same
		/// list for its lifetime.
		/// </summary>
		private global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName> _identifiers;
		private global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName _moduleName;
		
		/// <summary>
		/// Gets the node ID within the language.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Int32"/> indicating the node's ID within the language.
		/// </returns>
		public override int Id
		{
			get
			{
				return 14026;
			}
		}
				
		/// <summary>
		/// Gets the imported identifiers.
		/// </summary>
		/// <returns>
		/// A list of <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName"/> instances.
		/// </returns>
		public global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName> Identifiers
		{
			get {
							
				// The list is created on the first read, so Identifiers never returns null. Merely
				// reading it allocates an empty list, and from then on GetChildrenEnumerator walks
				// that list.
				if (this._identifiers == null)
					this._identifiers = new global::System.Collections.Generic.List<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName>();
				return this._identifiers;
			}
		}
				
		/// <summary>
		/// Gets a value indicating whether the Identifiers collection contains at least one element.
		/// </summary>
		public bool HasIdentifiers
		{
			get {
				// This reads the field and not the Identifiers property, so asking whether names
				// exist never allocates the list. It is false both before any read and when the
				// list is empty.
				if (this._identifiers != null)
					return this._identifiers.Count > 0;
				return false;
			}
		}
		
		/// <summary>
		/// Gets or sets the <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName"/> denoting the module's name.
		/// </summary>
		/// <returns>
		/// A <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName"/> denoting the module's name.
		/// </returns>
		public global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName ModuleName
		{
			get {
				return _moduleName;
			}
			set {
				_moduleName = value;
			}
		}

		/// <summary>
		/// Enumerates created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.Generic.IEnumerator`1"/> for enumerating created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </returns>
		protected override global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> GetChildrenEnumerator()
		{
			global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					{ yield return baseEnumerator.Current; }
			}
			
			// The module name is yielded before the imported names. A "from a import b, c"
			// therefore walks as a, b, c after any base children.
			if (this._moduleName != null)
				{ yield return this._moduleName; }
			
			// A null list means Identifiers was never read, so there is nothing to yield. Null
			// entries that were added to the list are skipped, so the child count can be smaller
			// than Identifiers.Count.
			if (this._identifiers != null) {
				foreach (global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BoundName item in this._identifiers) {
					if (item != null)
						{ yield return item; }
				}
			}
			
		}
				
	}

	/// <summary>
	/// Represents a python GeneratorExpression element.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class GeneratorExpression : global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression
	{
						
		private global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression _childExpression;
		
		/// <summary>
		/// Gets the node ID within the language.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Int32"/> indicating the node's ID within the language.
		/// </returns>
		public override int Id
		{
			get
			{
				return 14028;
			}
		}
				
		/// <summary>
		/// Gets or sets the child <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression"/>.
		/// </returns>
		public global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Expression ChildExpression
		{
			get {
				return _childExpression;
			}
			set {
				_childExpression = value;
			}
		}

		/// <summary>
		/// Enumerates created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.Generic.IEnumerator`1"/> for enumerating created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </returns>
		protected override global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> GetChildrenEnumerator()
		{
			// Base children come first. Only a non-null child expression follows them, so a
			// GeneratorExpression with no ChildExpression yields only what the base class yields.
			global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					{ yield return baseEnumerator.Current; }
			}
			
			if (this._childExpression != null)
				{ yield return this._childExpression; }
			
		}
				
	}

	/// <summary>
	/// Represents a 'global' statement.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class GlobalStatement : global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement
	{
						
		private global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.SimpleName> _names;
		
		/// <summary>
		/// Gets the node ID within the language.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Int32"/> indicating the node's ID within the language.
		/// </returns>
		public override int Id
		{
			get
			{
				return 14029;
			}
		}
				
		/// <summary>
		/// Gets a collection of global names.
		/// </summary>
		/// <returns>
		/// A collection of <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.SimpleName"/> instances.
		/// </returns>
		public global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.SimpleName> Names
		{
			get {
							
				// As with the other lazy lists, Names is created on the first read and is never
				// null to callers. HasNames avoids this allocation by reading the field.
				if (this._names == null)
					this._names = new global::System.Collections.Generic.List<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.SimpleName>();
				return this._names;
			}
		}
				
		/// <summary>
		/// Gets a value indicating whether the Names collection contains at least one element.
		/// </summary>
		public bool HasNames
		{
			get {
				if (this._names != null)
					return this._names.Count > 0;
				return false;
			}
		}
		
		/// <summary>
		/// Enumerates created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.Generic.IEnumerator`1"/> for enumerating created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </returns>
		protected override global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> GetChildrenEnumerator()
		{
			global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					{ yield return baseEnumerator.Current; }
			}
			
			// Names are yielded in list order, and null entries are dropped. A "global x, y" with
			// both entries set yields x then y.
			if (this._names != null) {
				foreach (global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.SimpleName item in this._names) {
					if (item != null)
						{ yield return item; }
				}
			}
			
		}
				
	}

	/// <summary>
	/// Represents an 'if' statement.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class IfStatement : global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement
	{
						
		private global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.IfStatementCondition> _conditions;
		/// <summary>
		/// A null else statement means the if statement has no else clause.
		/// </summary>
		private global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement _elseStatement;
		
		/// <summary>
		/// Gets the node ID within the language.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Int32"/> indicating the node's ID within the language.
		/// </returns>
		public override int Id
		{
			get
			{
				return 14030;
			}
		}
				
		/// <summary>
		/// Gets the collection of <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.IfStatementCondition"/> instances.
		/// </summary>
		/// <returns>
		/// A <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.IfStatementCondition"/> collection.
		/// </returns>
		public global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.IfStatementCondition> Conditions
		{
			get {
							
				// Conditions is created empty on the first access. Branches are appended to it in
				// place, because there is no setter.
				if (this._conditions == null)
					this._conditions = new global::System.Collections.Generic.List<global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.IfStatementCondition>();
				return this._conditions;
			}
		}
				
		/// <summary>
		/// Gets a value indicating whether the Conditions collection contains at least one element.
		/// </summary>
		public bool HasConditions
		{
			get {
				// This is false when the list was never created and also when it exists but is
				// empty. Checking it does not allocate a list.
				if (this._conditions != null)
					return this._conditions.Count > 0;
				return false;
			}
		}
		
		/// <summary>
		/// Gets or sets the <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement"/> to execute if none of the conditions are met.
		/// </summary>
		/// <returns>
		/// A <see cref="N:QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement"/> to execute.
		/// </returns>
		public global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.Statement ElseStatement
		{
			get {
				return _elseStatement;
			}
			set {
				_elseStatement = value;
			}
		}

		/// <summary>
		/// Enumerates created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.Generic.IEnumerator`1"/> for enumerating created child <see cref="T:QuaneniaSoftware.Text.Parsing.IAstNode"/>s.
		/// </returns>
		protected override global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> GetChildrenEnumerator()
		{
			global::System.Collections.Generic.IEnumerator<global::QuaneniaSoftware.Text.Parsing.IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					{ yield return baseEnumerator.Current; }
			}
			
			// The condition branches are yielded in list order before the else statement. This
			// matches an if, elif, else chain read top to bottom, provided the list holds branches
			// in source order.
			if (this._conditions != null) {
				foreach (global::QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.IfStatementCondition item in this._conditions) {
					if (item != null)
						{ yield return item; }
				}
			}
			
			// The else statement is always the last child when it is present. When it is null, the
			// walk ends after the last non-null condition.
			if (this._elseStatement != null)
				{ yield return this._elseStatement; }
			
		}
				
	}
}
