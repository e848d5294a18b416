/*
 * Base for tree nodes. It declares the visitor and rewriter entry points and carries the type
 * information, source text range and token shared by the nodes.
 */
using System;
using Selmerel.Core;
using Selmerel.Parser;
using Newtonsoft.Json;

namespace Selmerel.RulesEngine
{
	[Serializable]
	public abstract class AlBase
	{
		private Type _NetType;
		private EditorTextRange _textRange = new EditorTextRange();

		public abstract void Accept(AeVisitorBase visitor);

		public abstract AeExpression Accept(AeRewriterBase rewriter);

		public DataType DataType { get; set; }

		[JsonIgnore]
		public Type NetType
		{
			// A generic type such as int? is reported as its underlying type. Other generic types
			// pass through unchanged, because GetUnderlyingType returns null for them.
			get => _NetType is { IsGenericType: true } ? Nullable.GetUnderlyingType(_NetType) ?? _NetType : _NetType;
			set => _NetType = value;
		}

		public EditorTextRange TextRange
		{
			get => _textRange ??= new EditorTextRange();
			set => _textRange = value;
		}

		public virtual string Token { get; set; }

		public override bool Equals(object obj)
		{
			return obj is AlBase objAlBase && AstComparer.AreAstsEqual(this, objAlBase);
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
