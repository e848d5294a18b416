/*
 * Turns an expression tree into a LINQ expression through a fresh GeneratorVisitor per call.
 * Generate returns the visitor's delegate, and GeneratePartial uses a given GenContext and returns
 * the expression.
 */
using Selmerel.Core;
using System;
using System.Linq.Expressions;
using LinqExpression = System.Linq.Expressions.Expression;
using Selmerel.Localization;

namespace Selmerel.RulesEngine {
	internal class CodeGenerator2 {
		internal const string STR_interpreter = "interpreter";

		private readonly NetInterpreter Interpreter;
		private readonly AeExpression ExprTree;
		private GeneratorVisitor Visitor;

		#region Constructor

		public CodeGenerator2(NetInterpreter interpreter, AeExpression expr) {
			this.Interpreter = interpreter;
			this.ExprTree = expr;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Reads the visitor created by the latest Generate or GeneratePartial call, and before
		/// either call Visitor is null.
		/// </summary>
		public LinqExpression Lambda {
			get {
				return this.Visitor.Expression;
			}
		}

		public Func<IRuntimeInterpreter, object> Generate() {
			this.Visitor = new GeneratorVisitor(this.Interpreter);
			this.Visitor.Process(this.ExprTree);
			return this.Visitor.Func;
		}

		public LinqExpression GeneratePartial(GenContext parameters) {
			this.Visitor = new GeneratorVisitor(this.Interpreter, parameters);
			this.Visitor.Process(ExprTree);
			return this.Visitor.Expression;
		}
		#endregion
	}
}
