/*
 * Represents a name in a rule expression, with optional square-bracket enclosure, a rename
 * override, and metadata copied from an object path node. Token prefers a non-blank RenamedToken
 * over the stored text, and ExpressionText puts the brackets back when the identifier is enclosed.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Summary description for Identifier.
	/// </summary>
	[Serializable]
	public class AeIdentifier : AeExpression
	{
		/// <summary>
		/// Used to specify if the token is enclosed in square brackets.
		/// </summary>
		public bool IsEnclosed { get; set; } 

		public enum WildCardTypes
		{
			None,
			[EnumDescription("*")]
			Single,
			[EnumDescription("**")]
			Double
		}

		private string _Token = "null";

		/// <summary>
		/// Null identifier.
		/// </summary>
		public static readonly AeIdentifier NullIdentifier = new AeIdentifier();

		/// <summary>
		/// Used to specify if the token has verbatim prefix.
		/// </summary>
		public bool HasVerbatimPrefix { get; set; }

		public bool IsFunction { get; set; }
		
		public bool IsContainer { get; set; }

		public WildCardTypes WildCardType { get; set; }


		public AeIdentifier()
		{
			Token = "null";
		}

		public AeIdentifier(string token)
		{
			this._Token = token;
			// The string constructor strips the brackets: "[Order Date]" is stored as Order Date
			// with IsEnclosed true, so ExpressionText gives "[Order Date]" again. Text of two
			// characters or fewer, such as "[]", is not treated as enclosed.
			IsEnclosed = !string.IsNullOrWhiteSpace(this.Token) && this.Token.Length > 2 && this.Token[0] == '[';
			if (IsEnclosed)
			{
				this._Token = token.Substring(1, token.Length - 2);
			}
		}

		public AeIdentifier(ObjectPath path, int nodeIndex)
		{
			var node = path.Nodes[nodeIndex];
			// Assigning through the Token setter recomputes IsEnclosed from the node name.
			// DataType is copied only when the node has an element.
			Token = node.Name;
			if (node.Element != null)
				DataType = node.Element.DataType;
			Meta = node.Meta;
			MemberType = node.MemberType;
		}

		public override string Token
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(RenamedToken))
					return RenamedToken;
				return _Token;
			}
			set
			{
				this._Token = value;
				IsEnclosed = !string.IsNullOrWhiteSpace(this.Token) && this.Token.Length > 2 && this.Token[0] == '[';
			}
		}

		public string RenamedToken { get; set; }

		public MemberType MemberType;

		public override int Index { get; set; }

		internal override string ExpressionText => IsEnclosed ? "[" + this.Token + "]" : this.Token;

		public override void Accept(AeVisitorBase visitor)
		{
			visitor.Identifier(this);
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			return rewriter.Identifier(this);
		}
	}
}
