/*
 * Defines rules as Rete nodes, together with the lists that hold them. Adding an entry to a list,
 * or replacing one, writes its position into the node's Index.
 */
using System.Collections;
using Selmerel.RulesEngine;

namespace Selmerel.InferenceEngine
{
	using Parser;

	public class InferenceRule : ReteNode
	{
		public string			Name;
		
		public InferenceRule(AeExpression tree) : base(tree)
		{
		}
	}

	public class ReteNodeList : CollectionBase
	{
		public ReteNode this[int index]
		{
			get {return (ReteNode)List[index];}
			// The setter also rewrites the incoming node's Index, so a node stored in slot 2 gets
			// Index 2. The node it displaces keeps its old value.
			set {List[index] = value; value.Index = index;}
		}

		public void Add(ReteNode node)
		{
			List.Add(node);
			// Index is set after the append, so adding to a list of three items gives Index 3.
			// Indexes match positions only while the list is filled through Add and the setter. A
			// node held in two lists keeps the Index from whichever list stored it last.
			node.Index = List.Count-1;
		}
	}

	public class DependentList : ReteNodeList
	{
		public void Notify(InferenceEngine engine)
		{
		}
	}

	public class InferenceRuleList : CollectionBase
	{
		public InferenceRule this[int index]
		{
			get {return (InferenceRule)List[index];}
			// Numbers rules the same way as ReteNodeList. Since InferenceRule is a ReteNode, both
			// lists write the same Index field.
			set {List[index] = value; value.Index = index;}
		}

		public void Add(InferenceRule rule)
		{
			List.Add(rule);
			rule.Index = List.Count-1;
		}
	}
}
