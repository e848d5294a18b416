using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Qbe
{
	/// <summary>
	/// This class is a stub implementation of a tree syntax analyzer. The
	/// analyzer interface is implemented by overriding the methods that
	/// are to be called. For each parse tree node type, there are three
	/// different methods:
	/// - Enter[RULE_NAME]: Called when parser enters the parse tree node
	/// - Exit[RULE_NAME]: Called when parser exits the parse tree node, and
	///                    returns a replacement node.
	/// - Child[RULE_NAME]: Called after Enter and for each child encountered
	///                     in a parse tree production node. The child can be
	///                     replaced or a sub-tree of new nodes built by using
	///                     this method.
	/// 
	/// Note: When overriding this class, be aware of whether your tree
	/// analysis alters the number of child nodes you have in your parse
	/// tree, as this could affect the Child method being called with an
	/// index out of range. Insertion or deletion of several children,
	/// could also give unexpected results if done in several steps. Check
	/// the child index given as argument to the Child method against the
	/// child count in the parsed tree while processing.
	/// </summary>
	public abstract class QbeAnalyzer : Analyzer
	{
		/// <summary>
		/// Routes each parse tree node to its Enter method by node id; ids with no case are
		/// ignored.
		/// </summary>
		public override void Enter(Node node)
		{
			switch (node.Id)
			{
				case (int)QbeConstants.PLUS:
					EnterPlus((Token)node);
					break;
				case (int)QbeConstants.MINUS:
					EnterMinus((Token)node);
					break;
				case (int)QbeConstants.COMPARISON:
					EnterComparison((Token)node);
					break;
				case (int)QbeConstants.COMMA:
					EnterComma((Token)node);
					break;
				case (int)QbeConstants.BETWEEN:
					EnterBetween((Token)node);
					break;
				case (int)QbeConstants.SEMICOLON:
					EnterSemicolon((Token)node);
					break;
				case (int)QbeConstants.NULL:
					EnterNull((Token)node);
					break;
				case (int)QbeConstants.TEE:
					EnterTee((Token)node);
					break;
				case (int)QbeConstants.LITERAL:
					EnterLiteral((Token)node);
					break;
				case (int)QbeConstants.QBE_EXPRESSION:
					EnterQbeExpression((Production)node);
					break;
				case (int)QbeConstants.EXPRESSION:
					EnterExpression((Production)node);
					break;
				case (int)QbeConstants.LIST:
					EnterList((Production)node);
					break;
				case (int)QbeConstants.REST_LIST:
					EnterRestList((Production)node);
					break;
				case (int)QbeConstants.TERM:
					EnterTerm((Production)node);
					break;
				case (int)QbeConstants.ATOM:
					EnterAtom((Production)node);
					break;
				case (int)QbeConstants.ATOM_BASE:
					EnterAtomBase((Production)node);
					break;
			}
		}

		/// <summary>
		/// Routes each node to its Exit method, whose return value takes the node's place in the
		/// tree; ids with no case are kept unchanged.
		/// </summary>
		public override Node Exit(Node node)
		{
			switch (node.Id)
			{
				case (int)QbeConstants.PLUS:
					return ExitPlus((Token)node);
				case (int)QbeConstants.MINUS:
					return ExitMinus((Token)node);
				case (int)QbeConstants.COMPARISON:
					return ExitComparison((Token)node);
				case (int)QbeConstants.COMMA:
					return ExitComma((Token)node);
				case (int)QbeConstants.BETWEEN:
					return ExitBetween((Token)node);
				case (int)QbeConstants.SEMICOLON:
					return ExitSemicolon((Token)node);
				case (int)QbeConstants.NULL:
					return ExitNull((Token)node);
				case (int)QbeConstants.TEE:
					return ExitTee((Token)node);
				case (int)QbeConstants.LITERAL:
					return ExitLiteral((Token)node);
				case (int)QbeConstants.QBE_EXPRESSION:
					return ExitQbeExpression((Production)node);
				case (int)QbeConstants.EXPRESSION:
					return ExitExpression((Production)node);
				case (int)QbeConstants.LIST:
					return ExitList((Production)node);
				case (int)QbeConstants.REST_LIST:
					return ExitRestList((Production)node);
				case (int)QbeConstants.TERM:
					return ExitTerm((Production)node);
				case (int)QbeConstants.ATOM:
					return ExitAtom((Production)node);
				case (int)QbeConstants.ATOM_BASE:
					return ExitAtomBase((Production)node);
			}

			return node;
		}

		/// <summary>
		/// Only production nodes have children, so only the production ids are routed here;
		/// children of any other production are never added by this override.
		/// </summary>
		public override void Child(Production node, Node child)
		{
			switch (node.Id)
			{
				case (int)QbeConstants.QBE_EXPRESSION:
					ChildQbeExpression(node, child);
					break;
				case (int)QbeConstants.EXPRESSION:
					ChildExpression(node, child);
					break;
				case (int)QbeConstants.LIST:
					ChildList(node, child);
					break;
				case (int)QbeConstants.REST_LIST:
					ChildRestList(node, child);
					break;
				case (int)QbeConstants.TERM:
					ChildTerm(node, child);
					break;
				case (int)QbeConstants.ATOM:
					ChildAtom(node, child);
					break;
				case (int)QbeConstants.ATOM_BASE:
					ChildAtomBase(node, child);
					break;
			}
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterPlus(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitPlus(Token node)
		{
			// The default keeps the token unchanged in the tree.
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterMinus(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitMinus(Token node)
		{
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterComparison(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitComparison(Token node)
		{
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterComma(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitComma(Token node)
		{
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterBetween(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitBetween(Token node)
		{
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterSemicolon(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitSemicolon(Token node)
		{
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterNull(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitNull(Token node)
		{
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterTee(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitTee(Token node)
		{
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterLiteral(Token node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitLiteral(Token node)
		{
			return node;
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterQbeExpression(Production node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitQbeExpression(Production node)
		{
			return node;
		}

		/// <summary>
		/// Called when a child is added to a parse tree node. If the
		/// child is an "epsilon" node with no token, it will not be
		/// included in the tree and this method will not be called.
		/// This method may e.g. be used to add child nodes by replacing
		/// the supplied node with a sub-tree of new nodes.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		/// <param name="child">the child node added</param>
		///
		public virtual void ChildQbeExpression(Production node, Node child)
		{
			// The default keeps every child; an override that does not call AddChild drops that
			// child from the tree.
			node.AddChild(child);
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterExpression(Production node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitExpression(Production node)
		{
			return node;
		}

		/// <summary>
		/// Called when a child is added to a parse tree node. If the
		/// child is an "epsilon" node with no token, it will not be
		/// included in the tree and this method will not be called.
		/// This method may e.g. be used to add child nodes by replacing
		/// the supplied node with a sub-tree of new nodes.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		/// <param name="child">the child node added</param>
		///
		public virtual void ChildExpression(Production node, Node child)
		{
			node.AddChild(child);
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterList(Production node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitList(Production node)
		{
			return node;
		}

		/// <summary>
		/// Called when a child is added to a parse tree node. If the
		/// child is an "epsilon" node with no token, it will not be
		/// included in the tree and this method will not be called.
		/// This method may e.g. be used to add child nodes by replacing
		/// the supplied node with a sub-tree of new nodes.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		/// <param name="child">the child node added</param>
		///
		public virtual void ChildList(Production node, Node child)
		{
			node.AddChild(child);
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterRestList(Production node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitRestList(Production node)
		{
			return node;
		}

		/// <summary>
		/// Called when a child is added to a parse tree node. If the
		/// child is an "epsilon" node with no token, it will not be
		/// included in the tree and this method will not be called.
		/// This method may e.g. be used to add child nodes by replacing
		/// the supplied node with a sub-tree of new nodes.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		/// <param name="child">the child node added</param>
		///
		public virtual void ChildRestList(Production node, Node child)
		{
			node.AddChild(child);
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterTerm(Production node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitTerm(Production node)
		{
			return node;
		}

		/// <summary>
		/// Called when a child is added to a parse tree node. If the
		/// child is an "epsilon" node with no token, it will not be
		/// included in the tree and this method will not be called.
		/// This method may e.g. be used to add child nodes by replacing
		/// the supplied node with a sub-tree of new nodes.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		/// <param name="child">the child node added</param>
		///
		public virtual void ChildTerm(Production node, Node child)
		{
			node.AddChild(child);
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterAtom(Production node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitAtom(Production node)
		{
			return node;
		}

		/// <summary>
		/// Called when a child is added to a parse tree node. If the
		/// child is an "epsilon" node with no token, it will not be
		/// included in the tree and this method will not be called.
		/// This method may e.g. be used to add child nodes by replacing
		/// the supplied node with a sub-tree of new nodes.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		/// <param name="child">the child node added</param>
		///
		public virtual void ChildAtom(Production node, Node child)
		{
			node.AddChild(child);
		}

		/// <summary>
		/// Called when entering a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		///
		public virtual void EnterAtomBase(Production node)
		{
		}

		/// <summary>
		/// Called when exiting a parse tree node.
		/// </summary>
		///
		/// <param name="node">the node being exited</param>
		///
		/// <returns>the node to add to the parse tree, or</returns>
		/// null if no parse tree should be created
		///
		public virtual Node ExitAtomBase(Production node)
		{
			return node;
		}

		/// <summary>
		/// Called when a child is added to a parse tree node. If the
		/// child is an "epsilon" node with no token, it will not be
		/// included in the tree and this method will not be called.
		/// This method may e.g. be used to add child nodes by replacing
		/// the supplied node with a sub-tree of new nodes.
		/// </summary>
		///
		/// <param name="node">the node being entered</param>
		/// <param name="child">the child node added</param>
		///
		public virtual void ChildAtomBase(Production node, Node child)
		{
			node.AddChild(child);
		}
	}
}
