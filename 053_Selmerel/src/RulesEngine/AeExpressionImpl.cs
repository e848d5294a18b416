/*
 * Holds a serializable source text span and two base classes for walking expression trees.
 * EditorTextRange joins spans either by taking the start of one and the end of another, or by the
 * lowest start and highest end offsets. Its Contains check uses offsets only. AeRewriterBase sends
 * Process to an abstract RunVisitor and offers one virtual method per node kind that returns the
 * node unchanged, so subclasses override only the kinds they rewrite. AeVisitorBase keeps a node
 * stack that Process empties before each run, and PushNode and PopNode raise overridable hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.RulesEngine {
	[Serializable]
	public class EditorTextRange {
		public TextRangeType RangeType;

		public int StartLine;
		public int StartColumn;
		public int StartOffset;
		public int EndLine;
		public int EndColumn;
		public int EndOffset;

		public static readonly EditorTextRange Empty = new EditorTextRange();

		/// <summary>
		/// Start fields come from left and end fields from right, and RangeType keeps its default.
		/// If either argument is null, the result has every position field at zero.
		/// </summary>
		public static EditorTextRange CreateRange(EditorTextRange left, EditorTextRange right) {
			if (left == null || right == null) {
				return new EditorTextRange();
			}

			return new EditorTextRange {
				StartColumn = left.StartColumn,
				StartLine = left.StartLine,
				StartOffset = left.StartOffset,

				EndColumn = right.EndColumn,
				EndLine = right.EndLine,
				EndOffset = right.EndOffset
			};
		}

		/// <summary>
		/// Only offsets are set and lines and columns stay zero. For example, spans at offsets 5–9
		/// and 2–7 give 2–9. With no arguments, LINQ Min throws InvalidOperationException.
		/// </summary>
		public static EditorTextRange Union(params EditorTextRange[] ranges) {
			return new EditorTextRange {
				StartOffset = ranges.Min((item) => item.StartOffset),
				EndOffset = ranges.Max((item) => item.EndOffset)
			};
		}

		/// <summary>
		/// Both ends are inclusive, so a range from 2 to 9 contains offsets 2 and 9.
		/// </summary>
		public bool Contains(TextPosition position) {
			return position.Offset >= StartOffset && position.Offset <= EndOffset;
		}

	}

	public abstract class AeRewriterBase {
		protected abstract AeExpression RunVisitor(AeExpression expr);

		/// <summary>
		/// The result may be a different node from the argument, so callers should use the returned
		/// tree.
		/// </summary>
		public AeExpression Process(AeExpression expr) {
			return RunVisitor(expr);
		}

		#region RunVisitor Overrides

		/// <summary>
		/// Each default below returns the node as is, which leaves that kind of node untouched.
		/// </summary>
		public virtual AeExpression BinaryOP(AeBinaryOp node) {
			return node;
		}

		public virtual AeExpression Constant(AeConstant node) {
			return node;
		}

		public virtual AeExpression Indexer(AeIndexer node) {
			return node;
		}

		public virtual AeExpression Identifier(AeIdentifier node) {
			return node;
		}

		public virtual AeExpression MemberAccess(AeMemberAccess node) {
			return node;
		}


		public virtual AeExpression UnaryOp(AeUnaryOp node) {
			return node;
		}

		public virtual AeExpression Function(AeFunction node) {
			return node;
		}

		public virtual AeExpression Arguments(AeArguments node) {
			return node;
		}

		public virtual AeExpression Argument(AeArgument node) {
			return node;
		}

		public virtual AeExpression Parentheses(AeParentheses node) {
			return node;
		}

		public virtual AeExpression Brackets(AeBrackets node) {
			return node;
		}

		public virtual AeExpression Interpolated(AeInterpolated node) {
			return node;
		}

		public virtual AeExpression InClause(AeInClause node) {
			return node;
		}

		public virtual AeExpression Snippet(AeSnippet node) {
			return node;
		}

		public virtual AeExpression Between(AeBetween node) {
			return node;
		}

		public virtual AeExpression Exists(AeExists node) {
			return node;
		}

		/// <summary>
		/// No-op hooks that a subclass can override to run code before and after a member access.
		/// </summary>
		public virtual void PreMemberAccess(AeMemberAccess aeMemberAccess) { }

		public virtual void PostMemberAccess(AeMemberAccess aeMemberAccess) { }

		#endregion
	}

	public abstract class AeVisitorBase {
		/// <summary>
		/// Nodes pushed while descending, so overrides can inspect the enclosing nodes.
		/// </summary>
		protected Stack<AlBase> NodeStack {
			get;
		} = new Stack<AlBase>();

		protected abstract void RunVisitor(AlBase expr);

		public void Process(AlBase expr) {
			// Clearing first keeps nodes left over from an earlier or interrupted run from
			// affecting IsFirstNode.
			this.NodeStack.Clear();

			this.RunVisitor(expr);
		}

		public void PushNode(AlBase tree) {
			NodeStack.Push(tree);
			OnPushNode(tree);
		}

		/// <summary>
		/// Calls must pair with PushNode, because Stack.Pop throws InvalidOperationException on an
		/// empty stack.
		/// </summary>
		public AlBase PopNode() {
			var node = NodeStack.Pop();
			OnPopNode(node);
			return node;
		}

		/// <summary>
		/// True when no AeMemberAccess is on the stack. The answer depends on the stack alone.
		/// </summary>
		protected bool IsFirstNode(AeIdentifier member) {
			return !NodeStack.OfType<AeMemberAccess>().Any();
		}


		protected virtual void OnPushNode(AlBase tree) { }
		protected virtual void OnPopNode(AlBase tree) { }

		#region RunVisitor Overrides

		public virtual void BinaryOP(AeBinaryOp node) {
		}

		public virtual void Constant(AeConstant node) {
		}

		public virtual void Indexer(AeIndexer node) {
		}

		public virtual void Identifier(AeIdentifier node) {
		}

		public virtual void MemberAccess(AeMemberAccess node) {
		}


		public virtual void UnaryOp(AeUnaryOp node) {
		}

		public virtual void Function(AeFunction node) {
		}

		public virtual void Arguments(AeArguments node) {

		}

		public virtual void Argument(AeArgument node) {
		}

		public virtual void Parentheses(AeParentheses tree) {
		}

		public virtual void Brackets(AeBrackets node) {
		}

		public virtual void Interpolated(AeInterpolated node) {
		}

		public virtual void InClause(AeInClause inClause) {
		}

		public virtual void Snippet(AeSnippet node) {
		}

		public virtual void Exists(AeExists aqlExists) {
		}

		public virtual void Between(AeBetween aqlBetween) {
		}

		#endregion
	}
}
