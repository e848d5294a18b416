namespace QuaneniaSoftware.Text.Languages.Python.Ast {

	/// <summary>
	/// AST node IDs named by the node classes that return them through this table. The values are the
	/// ones the other node classes fix as literals (14000 for the compilation unit, then one ID per node
	/// type in alphabetical order: ExpressionStatement 14024, TryStatement 14053, ...).
	/// </summary>
	public static class PythonAstNodeId {
		public const int DeclarationBase = 14017;
		public const int Decorator = 14018;
		public const int DeleteStatement = 14019;
		public const int DictionaryExpression = 14020;
		public const int Ellipsis = 14021;
		public const int ExecuteStatement = 14022;
		public const int Expression = 14023;
		public const int ExpressionStatement = 14024;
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
