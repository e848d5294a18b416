/*
 * Represents a prefix operator (plus, minus or not) applied to one operand. Token is derived from
 * the Operator, so minus on x renders as "-x" and not on x as "!x".
 */
using System;
using Selmerel.Localization;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    /// <summary>
    /// Summary description for UnaryOp.
    /// </summary>
    [Serializable]
    public class AeUnaryOp : AeExpression
    {
	    public AeUnaryOp()
	    {}

	    public AeUnaryOp(AeUnaryOpType oper, AeExpression operand)
	    {
		    Operand = operand;
		    Operator = oper;
		    // Every operator built here, including those made by the string constructor and by
		    // Create, starts with Index -1.
		    Index = -1;
	    }
		
		public AeUnaryOp(String oper, AeExpression operand)
			: this(GetOperator(oper), operand)
		{
		}

		public AeExpression Operand { get; set; }

		public override string Token
		{
			get
			{
				switch (Operator)
				{
					case AeUnaryOpType.Minus:
						return "-";
					case AeUnaryOpType.Plus:
						return "+";
					case AeUnaryOpType.Not:
						return "!";
					default:
						// Operator None, which GetOperator returns for unknown text, has no token,
						// so reading Token, and with it ExpressionText, throws.
						throw new LangException(Localizable.Messages.InvalidUnaryOperator.Text);
				}
			}
		}

		public AeUnaryOpType Operator { get; set; }

		public override int Index { get; set; }

		internal override string ExpressionText => Token + Operand?.Expression;
		
		public static AeUnaryOpType GetOperator(String oper)
		{
			// Matching is exact: only "+", "-" and "!" are recognised, so "not" maps to None.
			switch (oper)
			{
				case "+":
					return AeUnaryOpType.Plus;
				case "-":
					return AeUnaryOpType.Minus;
				case "!":
					return AeUnaryOpType.Not;
				default: return AeUnaryOpType.None;
			}
		}

		public override void Accept(AeVisitorBase visitor)
		{
			visitor.PushNode(this);
			Operand.Accept(visitor);
			visitor.PopNode();
			visitor.UnaryOp(this);
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			Operand = Operand.Accept(rewriter);
			return rewriter.UnaryOp(this);
		}

		public static AeUnaryOp Create(AeUnaryOpType oper, AeExpression operand)
		{
			// Create maps the operator to "+", "-", "not" or an empty string and assigns that text
			// to Token.
			var oc = oper switch
			{
				AeUnaryOpType.Plus => "+",
				AeUnaryOpType.Minus => "-",
				AeUnaryOpType.Not => "not",
				_ => ""
			};
			return new AeUnaryOp(oper, operand) { Token = oc };
		}
    }
}
