using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Summary description for Expression.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {ExpressionText}")]
	public abstract class AeExpression : AlBase
	{
		protected AeExpression()
		{
		}

		/// <summary>
		/// Object type of a Expression.
		/// </summary>
		public virtual RuleObjectType ObjectType { get; set; }

		public IMetaObject Meta;

		/// <summary>
		/// A number between zero and total nodes.
		/// This enables analyzer to calculate the rete node on which
		/// this expression depends.
		/// </summary>
		public virtual int Index
		{
			// The base Index ignores writes and always reports int.MaxValue. Only subclasses that
			// override it store an index.
			get { return int.MaxValue; }
			set { }
		}

		/// <summary>
		/// Gets the expression string.
		/// </summary>
		public string Expression => Path?.ToString() ?? ExpressionText;

		/// <summary>
		/// A value of -1 means no rete node has been assigned.
		/// </summary>
		public int ReteNodeIndex = -1;

		public ObjectPath Path;

		public override string ToString()
		{
			return ExpressionText;
		}

		private static readonly string DataTypeNotSupported = Localizable.Messages.DataTypeP0IsNotSupportedByRulesEngine.Text;

		/// <summary>
		/// Gets the display name of a data type, as messages show it.
		/// </summary>
		public static string GetTypeName(DataType type)
		{
			return EnumProcessor.GetDescription(type);
		}

		/// <summary>
		/// Only Element, Collection, EmbeddedObject and Parent have a member type. Any other object
		/// type throws.
		/// </summary>
		internal static MemberType GetMemberType(RuleObjectType rot)
		{
			switch (rot)
			{
				case RuleObjectType.Element: return MemberType.Element;
				case RuleObjectType.Collection: return MemberType.Child;
				case RuleObjectType.EmbeddedObject: return MemberType.Referenced;
				case RuleObjectType.Parent: return MemberType.Parent;
				default:
					throw new LangException(string.Format(Localizable.Messages.InvalidDependencyTypeP0.Text, rot));
			}
		}

		/// <summary>
		/// Gets the expression text.
		/// </summary>
		internal abstract string ExpressionText { get; }

		/// <summary>
		/// Builds an AeExpression from a path of CLR members e.g. "foo.bar.foobar[23].farbar"
		/// </summary>
		/// <param name="path">A string enumerable that contains path of CLR members.</param>
		/// <returns></returns>
		public static AeExpression Build(IEnumerable<string> path)
		{
			AeExpression lastNode = null;
			var nodes = path.ToArray();
			for (int i = 0; i < nodes.ToArray().Length; i++)
			{
				var node = nodes[i];
				lastNode = lastNode != null
						? new AeMemberAccess(lastNode, new AeIdentifier(node))
						: new AeIdentifier(node);
			}

			return lastNode;
		}

		/// <summary>
		/// Builds an AeExpression from a Conceptual Object Path.
		/// </summary>
		/// <param name="path">Conceptual Object Path.</param>
		/// <returns></returns>
		public static AeExpression Build(ObjectPath path)
		{
			AeExpression last = null;
			for (var i = 0; i < path.Count; i++)
			{
				if (last == null)
					last = new AeIdentifier(path, i);
				else
					last = new AeMemberAccess(last, new AeIdentifier(path, i));
			}
			if (last is null)
				return null;
			last.Path = path;
			if (last.Path.IsElement)
			{
				last.NetType = path.MetaElement.Type;
				last.DataType = path.DataType;
				last.ObjectType = RuleObjectType.Element;
			}

			return last;
		}
	}
}
