/*
 * Models a binary operation in a parsed rule expression as a node holding left and right operands,
 * an operator kind and its display token, and maps between operator text and AeBinaryOpType.
 * Visitors walk the left operand first, then the right operand with the node pushed, then the node
 * itself. Rewriters replace both operands before handing the node on. The string-based Create runs
 * operator text through the enum and back, so equivalent spellings get one token. An extension
 * method groups the six comparison operators.
 */
using System;
using Selmerel.Parser;
#pragma warning disable 612

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Summary description for BinaryOp.
	/// </summary>
	[Serializable]
	public class AeBinaryOp : AeExpression
	{
		public AeBinaryOp() { }

		public AeBinaryOp(AeBinaryOpType oper, string token, AeExpression left, AeExpression right)
		{
			this.Left = left;
			this.Right   = right;
			this.Operator = oper;
			this.Token = token;
		}

		/// <summary>
		/// A number between zero and total nodes.
		/// </summary>
		public override int Index { get; set; }

		public AeExpression Left { get; set; }

		public AeExpression Right { get; set; }

		public AeBinaryOpType Operator { get; set; }
		
		internal BinaryTypeCheck MatrixRow { get; set; }
        
		internal override string ExpressionText
		{
			get
			{
				// When the right operand is an AeBrackets, the operator token is left out and the
				// two texts are joined directly: left "x" and right "{y}" give "x{y}". Otherwise
				// the result is "x + y" with single spaces.
				if (Right is AeBrackets)
					return this.Left?.Expression + this.Right?.Expression;
				return $"{this.Left?.Expression} {this.Token} {this.Right?.Expression}";
			}
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			// Operands are rewritten before the node, and the results are stored back, so
			// rewriter.BinaryOP sees the new children.
			Left = Left.Accept(rewriter);
			Right = Right.Accept(rewriter);
			return rewriter.BinaryOP(this);
		}

		public override void Accept(AeVisitorBase visitor)
		{
			Left?.Accept(visitor);
			// The node is on the visitor's stack only while the right operand is visited; the left
			// operand is visited before the push.
			visitor.PushNode( this );
			Right?.Accept(visitor);
			visitor.PopNode();
			visitor.BinaryOP( this );
		}

		public static AeBinaryOp Create(AeBinaryOpType oper, AeExpression left, AeExpression right)
		{
			var opString = GetOperatorString(oper);
			return new AeBinaryOp(oper, opString, left, right);
		}

		/// <summary>
		/// Text is mapped to an operator and back again, so "&lt;&gt;" yields a node whose Token is
		/// "!=" and "AND" yields "and"; unsupported text throws LangException.
		/// </summary>
		public static AeBinaryOp Create(string token, AeExpression left, AeExpression right)
		{
			var type = GetBinaryOperatorType(token);
			var opString = GetOperatorString(type);
			return new AeBinaryOp(type, opString, left, right);
		}


		public static AeBinaryOpType GetBinaryOperatorType(string token)
		{
			AeBinaryOpType op;
			// Matching ignores case, but the two-word forms match only with exactly one space, as
			// in "not like" and "is not".
			switch(token.ToLower())
			{
				case ">": op = AeBinaryOpType.GreaterThan;
					break;
				case "<":op =AeBinaryOpType.LessThan;
					break;
				case "=":op = AeBinaryOpType.Equal;
					break;
				case "<=":op = AeBinaryOpType.LessThanOrEqual;
					break;
				case ">=":op = AeBinaryOpType.GreaterThanOrEqual;
					break;
				case "!=":op = AeBinaryOpType.NotEqual;
					break;
				case "<>":op = AeBinaryOpType.NotEqual;
					break;					
				case "+":op = AeBinaryOpType.Plus;
					break;
				case "-":op = AeBinaryOpType.Minus;
					break;
				case "*":op = AeBinaryOpType.Multiply;
					break;
				case "/":op = AeBinaryOpType.Divide;
					break;
				case "%":op = AeBinaryOpType.Modulo;
					break;
				case "and":op = AeBinaryOpType.And;
					break;
				case "or":op = AeBinaryOpType.Or;
					break;
				case "like":op = AeBinaryOpType.Like;
					break;	
				case "not like":op = AeBinaryOpType.NotLike;
					break;
				case "is":op = AeBinaryOpType.Is;
					break;
				case "is not":op = AeBinaryOpType.IsNot;
					break;
				default : throw new LangException("Unsupported operator <" + token + ">.");
			}
			return op;
		}

		public static string GetOperatorString(AeBinaryOpType @operator)
		{
			// LIKE, NOT LIKE, IS and IS NOT come back in upper case and the rest in lower case.
			// GetBinaryOperatorType lowers its input, so each string maps back to the same
			// operator. Unlisted values give an empty string.
			switch(@operator)
			{
				case AeBinaryOpType.Or : return "or";
				case AeBinaryOpType.And : return "and";
				case AeBinaryOpType.Plus : return "+";
				case AeBinaryOpType.Minus : return "-";
				case AeBinaryOpType.Multiply : return "*";
				case AeBinaryOpType.Divide : return "/";
				case AeBinaryOpType.Modulo : return "%";
				case AeBinaryOpType.Equal : return "=";
				case AeBinaryOpType.GreaterThan : return ">";
				case AeBinaryOpType.GreaterThanOrEqual : return ">=";
				case AeBinaryOpType.LessThan : return "<";
				case AeBinaryOpType.LessThanOrEqual : return "<=";
				case AeBinaryOpType.NotEqual : return "!=";
				case AeBinaryOpType.Like : return "LIKE";
				case AeBinaryOpType.NotLike : return "NOT LIKE";
				case AeBinaryOpType.Is : return "IS";
				case AeBinaryOpType.IsNot : return "IS NOT";
				default : return "";
			}
		}
	}

	public static class BinaryOpTypeExtension
	{
		public static bool IsComparison(this AeBinaryOpType type)
		{
			return type is AeBinaryOpType.GreaterThan or AeBinaryOpType.GreaterThanOrEqual or AeBinaryOpType.LessThan or AeBinaryOpType.LessThanOrEqual or AeBinaryOpType.NotEqual or AeBinaryOpType.Equal;
		}
	}
}
