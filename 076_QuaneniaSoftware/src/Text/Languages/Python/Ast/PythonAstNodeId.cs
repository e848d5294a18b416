namespace QuaneniaSoftware.Text.Languages.Python.Ast {

	/// <summary>
	/// AST node IDs named by the node classes that return them through this table. The values are the
	/// ones the other node classes fix as literals (14000 for the compilation unit, then one ID per node
	/// type in alphabetical order: ExpressionStatement 14024, TryStatement 14053, ...).
	/// </summary>
	public static class PythonAstNodeId {
		public const int CompilationUnit = 14000;
		public const int AssertStatement = 14002;
		public const int AssignmentStatement = 14003;
		public const int BlockStatement = 14007;
		public const int BoundName = 14008;
		public const int BreakStatement = 14009;
		public const int ClassDeclaration = 14010;
		public const int DeclarationBase = 14017;
		public const int Decorator = 14018;
		public const int DeleteStatement = 14019;
		public const int DictionaryExpression = 14020;
		public const int Ellipsis = 14021;
		public const int ExecuteStatement = 14022;
		public const int Expression = 14023;
		public const int ExpressionStatement = 14024;
		public const int ForStatement = 14025;
		public const int FromImportStatement = 14026;
		public const int FunctionDeclaration = 14027;
		public const int GeneratorExpression = 14028;
		public const int GlobalStatement = 14029;
		public const int IfStatement = 14030;
		public const int IfStatementCondition = 14031;
		public const int ImportStatement = 14032;
		public const int LambdaExpression = 14035;
		public const int Parameter = 14039;
		public const int ReturnStatement = 14044;
		public const int TryStatement = 14053;
		public const int TryStatementExceptClause = 14054;
		public const int WhileStatement = 14058;
		public const int WithStatement = 14059;
	}

	/// <summary>
	/// AST item types of the nodes that return them through this enumeration; values as in <see cref="PythonAstNodeId"/>.
	/// </summary>
	public enum PythonAstItemType {
		SliceItem = 14048,
		StarExpression = 14049,
		Statement = 14050,
		StringConversionExpression = 14051,
		SubscriptionExpression = 14052,
		TryStatement = 14053,
	}
}
