using System;
using Selmerel.Core;

namespace Selmerel.Core
{
	/// <summary>
	/// Either a content type or a content meta object name is set, never both through the
	/// constructors.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class RuleObjectTypeAttribute : Attribute
	{
		public string ContentMetaObjectName;
		public Type ContentType;

		public RuleObjectTypeAttribute(System.Type contentType)
		{
			ContentType = contentType;
		}

		/// <summary>
		/// Strongly typed rule object is changing type, so you need to code like this:
		/// 
		/// class Foo {
		///   // CustomRuleObject has to be marked with RuleObjectTypeAttribute(contentMetaObjectName: "Node")
		///   CustomRuleObject CustomNode;
		///
		/// }
		/// 
		/// </summary>
		/// <param name="contentMetaObjectName">name of the node that would be filled by a stringly typed object</param>
		public RuleObjectTypeAttribute(string contentMetaObjectName)
		{
			ContentMetaObjectName = contentMetaObjectName;
		}
	}
}
