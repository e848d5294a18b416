using System;
using System.IO;
using PerCederberg.Grammatica.Runtime;
using PerCederberg.Grammatica.Runtime.RE;

namespace Selmerel.Transfer.Cobol
{
	// Analyzer class

	public abstract class CobolPictureAnalyzer : Analyzer
	{
	

		/**
		 * Called when entering a parse tree node.
		 *
		 * @param node the node being entered
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public override void Enter(Node node)
		{
			// Ids with no case are ignored. There is no default branch because entering a node
			// returns nothing.
			switch (node.Id) {
			case (int) CobolPictureConstants.PICTURECHAR:  // Token
				EnterPicturechar((Token) node);
				break;
			case (int) CobolPictureConstants.PICTURECHARS:  // Token
				EnterPicturechars((Token) node);
				break;
			case (int) CobolPictureConstants.IMPLIEDDECIMAL:  // Token
				EnterImplieddecimal((Token) node);
				break;
			case (int) CobolPictureConstants.LP:  // Token
				EnterLp((Token) node);
				break;
			case (int) CobolPictureConstants.RP:  // Token
				EnterRp((Token) node);
				break;
			case (int) CobolPictureConstants.IMPLIEDSIGN:  // Token
				EnterImpliedsign((Token) node);
				break;
			case (int) CobolPictureConstants.EXPLICITPLUS:  // Token
				EnterExplicitplus((Token) node);
				break;
			case (int) CobolPictureConstants.EXPLICITMINUS:  // Token
				EnterExplicitminus((Token) node);
				break;
			case (int) CobolPictureConstants.EXPLICITDECIMAL:  // Token
				EnterExplicitdecimal((Token) node);
				break;
			case (int) CobolPictureConstants.INTEGER:  // Token
				EnterInteger((Token) node);
				break;
			case (int) CobolPictureConstants.TOP_NODE:  // Production
				EnterTopNode((Production) node);
				break;
			case (int) CobolPictureConstants.SPEC:  // Production
				EnterSpec((Production) node);
				break;
			case (int) CobolPictureConstants.SPEC_IN_PARANTHESES:  // Production
				EnterSpecInParantheses((Production) node);
				break;
			case (int) CobolPictureConstants.COUNT:  // Production
				EnterCount((Production) node);
				break;
			case (int) CobolPictureConstants.DECIMAL_SPEC:  // Production
				EnterDecimalSpec((Production) node);
				break;
			case (int) CobolPictureConstants.DECIMAL:  // Production
				EnterDecimal((Production) node);
				break;
			case (int) CobolPictureConstants.SIGN:  // Production
				EnterSign((Production) node);
				break;
			}
		}

		/**
		 * Called when exiting a parse tree node.
		 *
		 * @param node the node being exited
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public override Node Exit(Node node)
		{
			// Token and production ids with no handler keep the node unchanged.
			Node	result;

			switch (node.Id) {
			case (int) CobolPictureConstants.PICTURECHAR:  // Token
				result = ExitPicturechar((Token) node);
				break;
			case (int) CobolPictureConstants.PICTURECHARS:  // Token
				result = ExitPicturechars((Token) node);
				break;
			case (int) CobolPictureConstants.IMPLIEDDECIMAL:  // Token
				result = ExitImplieddecimal((Token) node);
				break;
			case (int) CobolPictureConstants.LP:  // Token
				result = ExitLp((Token) node);
				break;
			case (int) CobolPictureConstants.RP:  // Token
				result = ExitRp((Token) node);
				break;
			case (int) CobolPictureConstants.IMPLIEDSIGN:  // Token
				result = ExitImpliedsign((Token) node);
				break;
			case (int) CobolPictureConstants.EXPLICITPLUS:  // Token
				result = ExitExplicitplus((Token) node);
				break;
			case (int) CobolPictureConstants.EXPLICITMINUS:  // Token
				result = ExitExplicitminus((Token) node);
				break;
			case (int) CobolPictureConstants.EXPLICITDECIMAL:  // Token
				result = ExitExplicitdecimal((Token) node);
				break;
			case (int) CobolPictureConstants.INTEGER:  // Token
				result = ExitInteger((Token) node);
				break;
			case (int) CobolPictureConstants.TOP_NODE:  // Production
				result = ExitTopNode((Production) node);
				break;
			case (int) CobolPictureConstants.SPEC:  // Production
				result = ExitSpec((Production) node);
				break;
			case (int) CobolPictureConstants.SPEC_IN_PARANTHESES:  // Production
				result = ExitSpecInParantheses((Production) node);
				break;
			case (int) CobolPictureConstants.COUNT:  // Production
				result = ExitCount((Production) node);
				break;
			case (int) CobolPictureConstants.DECIMAL_SPEC:  // Production
				result = ExitDecimalSpec((Production) node);
				break;
			case (int) CobolPictureConstants.DECIMAL:  // Production
				result = ExitDecimal((Production) node);
				break;
			case (int) CobolPictureConstants.SIGN:  // Production
				result = ExitSign((Production) node);
				break;
			default:
				result = node;
				break;
			}
			return result;
		}

		/**
		 * Called when adding a child node to a production. This
		 * version simply adds all nodes to the parent production using
		 * the Production.addChild() method.
		 *
		 * @param node the parent node
		 * @param child the child node, or null
		 *
		 * @throws ParserLogException if the parser is to be aborted
		 */
		public override void Child(Production node, Node child)
		{
			// Only productions have children. Tokens never reach this method, so there are no
			// token cases here.
			switch (node.Id) {
			case (int) CobolPictureConstants.TOP_NODE:  // Production
				ChildTopNode(node, child);
				break;
			case (int) CobolPictureConstants.SPEC:  // Production
				ChildSpec(node, child);
				break;
			case (int) CobolPictureConstants.SPEC_IN_PARANTHESES:  // Production
				ChildSpecInParantheses(node, child);
				break;
			case (int) CobolPictureConstants.COUNT:  // Production
				ChildCount(node, child);
				break;
			case (int) CobolPictureConstants.DECIMAL_SPEC:  // Production
				ChildDecimalSpec(node, child);
				break;
			case (int) CobolPictureConstants.DECIMAL:  // Production
				ChildDecimal(node, child);
				break;
			case (int) CobolPictureConstants.SIGN:  // Production
				ChildSign(node, child);
				break;
			}
		}

		/**
		 * Called when entering a PICTURECHAR token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterPicturechar(Token node)
		{
		}

		/**
		 * Called when exiting a PICTURECHAR token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitPicturechar(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a PICTURECHARS token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterPicturechars(Token node)
		{
		}

		/**
		 * Called when exiting a PICTURECHARS token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitPicturechars(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a IMPLIEDDECIMAL token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterImplieddecimal(Token node)
		{
		}

		/**
		 * Called when exiting a IMPLIEDDECIMAL token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitImplieddecimal(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a LP token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterLp(Token node)
		{
		}

		/**
		 * Called when exiting a LP token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitLp(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a RP token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterRp(Token node)
		{
		}

		/**
		 * Called when exiting a RP token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitRp(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a IMPLIEDSIGN token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterImpliedsign(Token node)
		{
		}

		/**
		 * Called when exiting a IMPLIEDSIGN token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitImpliedsign(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a EXPLICITPLUS token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterExplicitplus(Token node)
		{
		}

		/**
		 * Called when exiting a EXPLICITPLUS token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitExplicitplus(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a EXPLICITMINUS token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterExplicitminus(Token node)
		{
		}

		/**
		 * Called when exiting a EXPLICITMINUS token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitExplicitminus(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a EXPLICITDECIMAL token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterExplicitdecimal(Token node)
		{
		}

		/**
		 * Called when exiting a EXPLICITDECIMAL token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitExplicitdecimal(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a INTEGER token node.
		 *
		 * @param node the token node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterInteger(Token node)
		{
		}

		/**
		 * Called when exiting a INTEGER token node.
		 *
		 * @param node the token node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitInteger(Token node)
		{
			return node;
		}

		/**
		 * Called when entering a TOPNODE production node.
		 *
		 * @param node the production node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterTopNode(Production node)
		{
		}

		/**
		 * Called when exiting a TOPNODE production node.
		 *
		 * @param node the production node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitTopNode(Production node)
		{
			return node;
		}

		/**
		 * Called when adding a child node to a TOPNODE production.
		 *
		 * @param node the parent node
		 * @param child the child node, or null
		 *
		 */
		public virtual void ChildTopNode(Production node, Node child)
		{
			node.AddChild(child);
		}

		/**
		 * Called when entering a SPEC production node.
		 *
		 * @param node the production node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterSpec(Production node)
		{
		}

		/**
		 * Called when exiting a SPEC production node.
		 *
		 * @param node the production node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitSpec(Production node)
		{
			return node;
		}

		/**
		 * Called when adding a child node to a SPEC production.
		 *
		 * @param node the parent node
		 * @param child the child node, or null
		 *
		 */
		public virtual void ChildSpec(Production node, Node child)
		{
			node.AddChild(child);
		}

		/**
		 * Called when entering a SPECINPARANTHESES production node.
		 *
		 * @param node the production node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterSpecInParantheses(Production node)
		{
		}

		/**
		 * Called when exiting a SPECINPARANTHESES production node.
		 *
		 * @param node the production node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitSpecInParantheses(Production node)
		{
			return node;
		}

		/**
		 * Called when adding a child node to a SPECINPARANTHESES production.
		 *
		 * @param node the parent node
		 * @param child the child node, or null
		 *
		 */
		public virtual void ChildSpecInParantheses(Production node, Node child)
		{
			node.AddChild(child);
		}

		/**
		 * Called when entering a COUNT production node.
		 *
		 * @param node the production node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterCount(Production node)
		{
		}

		/**
		 * Called when exiting a COUNT production node.
		 *
		 * @param node the production node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitCount(Production node)
		{
			return node;
		}

		/**
		 * Called when adding a child node to a COUNT production.
		 *
		 * @param node the parent node
		 * @param child the child node, or null
		 *
		 */
		public virtual void ChildCount(Production node, Node child)
		{
			node.AddChild(child);
		}

		/**
		 * Called when entering a DECIMALSPEC production node.
		 *
		 * @param node the production node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterDecimalSpec(Production node)
		{
		}

		/**
		 * Called when exiting a DECIMALSPEC production node.
		 *
		 * @param node the production node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitDecimalSpec(Production node)
		{
			return node;
		}

		/**
		 * Called when adding a child node to a DECIMALSPEC production.
		 *
		 * @param node the parent node
		 * @param child the child node, or null
		 *
		 */
		public virtual void ChildDecimalSpec(Production node, Node child)
		{
			node.AddChild(child);
		}

		/**
		 * Called when entering a DECIMAL production node.
		 *
		 * @param node the production node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterDecimal(Production node)
		{
		}

		/**
		 * Called when exiting a DECIMAL production node.
		 *
		 * @param node the production node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitDecimal(Production node)
		{
			return node;
		}

		/**
		 * Called when adding a child node to a DECIMAL production.
		 *
		 * @param node the parent node
		 * @param child the child node, or null
		 *
		 */
		public virtual void ChildDecimal(Production node, Node child)
		{
			node.AddChild(child);
		}

		/**
		 * Called when entering a SIGN production node.
		 *
		 * @param node the production node
		 *
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual void EnterSign(Production node)
		{
		}

		/**
		 * Called when exiting a SIGN production node.
		 *
		 * @param node the production node
		 *
		 * @return the node to add to the parent production, or
		 *         null if the node should be discarded
		 * @throws ParserLogException if the parsing should be stopped
		 *             due to a severe error.
		 */
		public virtual Node ExitSign(Production node)
		{
			return node;
		}

		/**
		 * Called when adding a child node to a SIGN production.
		 *
		 * @param node the parent node
		 * @param child the child node, or null
		 *
		 */
		public virtual void ChildSign(Production node, Node child)
		{
			node.AddChild(child);
		}



	}

	// Builder class

	class CobolPictureBuilder
	{
		private readonly string _PictureString;
	    
		private readonly CobolReaderOptions options;

		public CobolPictureBuilder(string pictureString, CobolReaderOptions options)
		{
			_PictureString = pictureString;
			this.options = options;
		}

		/// <summary>
		/// Every failure, whether from tokenizing, parsing or conversion, comes out of this method
		/// as a TransferException with the original exception kept as the inner exception.
		/// </summary>
		public CobolPicture Build()
		{
			try
			{
				// The reader is disposed once the tree has been built. The picture is built inside
				// the using block because the parse happens first.
				using (StringReader input = new StringReader(_PictureString))
				{
					// No analyzer is passed, so the tree the parser returns is complete.
					// BuildObject relies on that full tree.
					CobolPictureParser parser = new CobolPictureParser(input);
					Node node = parser.Parse();
					return BuildObject(_PictureString, node);
				}
			}
			catch (Exception exception)
			{
				throw new TransferException(exception.Message, exception);
			}
		}

		/// <summary>
		/// Builds the picture from the fixed tree shape of TopNode: an optional Sign, then a Spec
		/// and/or a DecimalSpec, then an optional Sign. The code depends on child positions, so
		/// dropping nodes in an analyzer would break it. Example: "S9(5)V99" gives Sign
		/// ImpliedLeading, PreDecimalString "9" with length 5, Decimal Implicit, and
		/// PostDecimalString "99" with length 2.
		/// </summary>
		private CobolPicture BuildObject(string pictureString, Node topNode)
		{
			// Options may be null. The property pattern is then false, so COMP fields are not
			// treated as nibbles.
			var picture = new CobolPicture(pictureString, options is { CompIsNibbles: true });
			Node node;
			node = topNode.GetChildAt(0);
			// A Sign can only be the first child when it precedes the digits, so it is recorded as
			// leading.
			if (node.GetId() == (int) CobolPictureConstants.SIGN) {
				BuildSign(picture, node, true);
			}
			// When the tree has a single child, the first and last child are the same Spec or
			// DecimalSpec node, so neither sign branch runs.
			node = topNode.GetChildAt(topNode.GetChildCount() - 1);
			// If both a leading and a trailing sign are present, this second call overwrites Sign,
			// and the trailing one wins.
			if (node.GetId() == (int) CobolPictureConstants.SIGN) {
				BuildSign(picture, node, false);
			}
			// A top-level Spec always describes digits before the decimal point. A picture such as
			// "V99" has no top-level Spec, so only the post-decimal fields are set.
			for (int i = 0; i < topNode.GetChildCount(); i++) {
				node = topNode.GetChildAt(i);
				if (node.GetId() == (int) CobolPictureConstants.SPEC) {
					ProcessSpec(picture, node, true);
				}
				else if (node.GetId() == (int) CobolPictureConstants.DECIMAL_SPEC) {
					ProcessDecimalSpec(picture, node);
				}
			}
			return picture;
		}

		/// <summary>
		/// A DecimalSpec always has exactly two children, the Decimal marker and then a Spec. The
		/// Spec is the part after the point, hence preDecimal is false.
		/// </summary>
		private void ProcessDecimalSpec(CobolPicture picture, Node decimalSpecNode)
		{
			ProcessDecimalNode(picture, decimalSpecNode.GetChildAt(0));
			ProcessSpec(picture, decimalSpecNode.GetChildAt(1), false);
		}

		/// <summary>
		/// "V" marks an implied decimal point that occupies no storage. "." marks an explicit point
		/// that is present in the data. The grammar allows no other child, so the default branch
		/// leaves Decimal unchanged.
		/// </summary>
		private void ProcessDecimalNode(CobolPicture picture, Node decimalNode)
		{
			switch(decimalNode.GetChildAt(0).GetId())
			{
				case (int)CobolPictureConstants.IMPLIEDDECIMAL:
					picture.Decimal = CobolPicture.DecimalType.Implicit;
					break;
				case (int)CobolPictureConstants.EXPLICITDECIMAL:
					picture.Decimal = CobolPicture.DecimalType.Explicit;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Spec has three alternatives. Anything that is neither a single nor a repeated
		/// picture-character token must be SpecInParantheses.
		/// </summary>
		private void ProcessSpec(CobolPicture picture, Node specNode, bool preDecimal)
		{
			var child = specNode.GetChildAt(0);
			if (child.GetId() == (int) CobolPictureConstants.PICTURECHAR) {
				ProcessPictureChars(picture, preDecimal, child);
			}
			else if (child.GetId() == (int) CobolPictureConstants.PICTURECHARS) {
				ProcessPictureChars(picture, preDecimal, child);
			}
			else {
				ProcessPictureInParantheses(picture, preDecimal, child);
			}
		}

		/// <summary>
		/// Children are, in order, the picture character, "(", the Count production and ")", so
		/// index 2 is Count and its only child is the token holding the repeat count. Example: for
		/// "X(12)" the string becomes "X" and the length becomes 12.
		/// </summary>
		private void ProcessPictureInParantheses(CobolPicture picture, bool preDecimal, Node pictureInParantheses)
		{
			Token picToken = (Token) pictureInParantheses.GetChildAt(0);
			Node lengthNode = pictureInParantheses.GetChildAt(2).GetChildAt(0);
			if (preDecimal) {
				picture.PreDecimalString = picToken.GetImage();
				// A count that is not a valid Int32, such as one too large to fit, makes Convert
				// throw here. Build then rethrows it as a TransferException that carries only the
				// runtime's message, without the picture text.
				picture.PreDecimalLength = Convert.ToInt32(((Token) lengthNode).GetImage());
			}
			else {
				picture.PostDecimalString =
					picToken.GetImage();
				// The post-decimal count goes through ConvertToInteger, so a bad value here
				// produces a message naming both the length and the whole picture clause.
				picture.PostDecimalLength = ConvertToInteger(picture, lengthNode);
			}
		}

		/// <summary>
		/// Turns the Count token's text into an int. On a format or overflow failure it throws a
		/// TransferException naming the offending length and picture. Build wraps that exception
		/// again, but keeps its message.
		/// </summary>
		private static int ConvertToInteger(CobolPicture picture, Node lengthNode)
		{
			string lengthString = ((Token) lengthNode).GetImage();
			try {
				return Convert.ToInt32(lengthString);
			}
			catch (Exception) {
				string message = String.Format(
					" Length {0} in picture clause {1} is invalid.",
					lengthString, picture.PictureString);
				throw new TransferException(message);
			}
		}

		/// <summary>
		/// Without a parenthesised count, the length is the number of characters written. Example:
		/// "XXX" gives length 3.
		/// </summary>
		private static void ProcessPictureChars(CobolPicture picture, bool preDecimal, Node firstChild)
		{
			if (preDecimal) {
				picture.PreDecimalString = ((Token) firstChild).GetImage();
				picture.PreDecimalLength = picture.PreDecimalString.Length;
			}
			else {
				picture.PostDecimalString = ((Token) firstChild).GetImage();
				picture.PostDecimalLength = picture.PostDecimalString.Length;
			}
		}

		/// <summary>
		/// isLeading depends only on whether the Sign came first or last in TopNode. "S" means the
		/// sign is held within the digits. "+" and "-" mean a sign character is present.
		/// </summary>
		private void BuildSign(CobolPicture picture, Node signNode, bool isLeading)
		{
			switch (signNode.GetChildAt(0).GetId())
			{
				case (int) CobolPictureConstants.IMPLIEDSIGN:
					picture.Sign = isLeading
						? CobolPicture.SignType.ImpliedLeading
						: CobolPicture.SignType.ImpliedTrailing;
					break;
				case (int) CobolPictureConstants.EXPLICITPLUS:
					picture.Sign = isLeading
						? CobolPicture.SignType.ExplicitPlusLeading
						: CobolPicture.SignType.ExplicitPlusTrailing;
					break;
				case (int) CobolPictureConstants.EXPLICITMINUS:
					picture.Sign = isLeading
						? CobolPicture.SignType.ExplicitMinusLeading
						: CobolPicture.SignType.ExplicitMinusTrailing;
					break;
				default:
					break;
			}
		}
	}

	/**
	 * A COBOL picture clause parser.
	 */
	public class CobolPictureParser : RecursiveDescentParser
	{
		/**
		 * Creates a new parser using the specified input stream.
		 * Some basic analyzer instance will be created, which won't
		 * detect anything.
		 *
		 * @param input the input stream
		 */
		public CobolPictureParser(TextReader input) : base(input)
		{
			CreatePatterns();
		}
	
		/**
		 * Creates a new parser using the specified input stream and
		 * the specified analyzer.
		 *
		 * @param input the input stream
		 *
		 * @param analyzer the analyzer to parse with
		 */
		public CobolPictureParser(TextReader input, CobolPictureAnalyzer analyzer) : base(input, analyzer)
		{
			CreatePatterns();
		}
	
		/**
		 * Creates a new tokenizer for the specified input stream.
		 *
		 * @param input the input stream to read from
		 *
		 * @return the tokenizer created
		 */
		protected override PerCederberg.Grammatica.Runtime.Tokenizer NewTokenizer(TextReader input)
		{
			return new CobolPictureTokenizer(input);
		}
	
		/**
		 * Initializes the parser by creating all the production patterns.
		 */
		private void CreatePatterns()
		{
			ProductionPattern				pattern;
			ProductionPatternAlternative	alt;

			// TopNode has two alternatives. A picture is either digits with an optional decimal
			// part, or a decimal part alone. Either may have a sign before or after it. Only one
			// Spec is allowed on each side of the point.
			pattern = new ProductionPattern((int) CobolPictureConstants.TOP_NODE, "TopNode");
			alt = new ProductionPatternAlternative();
			alt.AddProduction((int) CobolPictureConstants.SIGN, 0, 1);
			alt.AddProduction((int) CobolPictureConstants.SPEC, 1, 1);
			alt.AddProduction((int) CobolPictureConstants.DECIMAL_SPEC, 0, 1);
			alt.AddProduction((int) CobolPictureConstants.SIGN, 0, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddProduction((int) CobolPictureConstants.SIGN, 0, 1);
			alt.AddProduction((int) CobolPictureConstants.DECIMAL_SPEC, 1, 1);
			alt.AddProduction((int) CobolPictureConstants.SIGN, 0, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			pattern = new ProductionPattern((int) CobolPictureConstants.SPEC, "Spec");
			alt = new ProductionPatternAlternative();
			alt.AddProduction((int) CobolPictureConstants.SPEC_IN_PARANTHESES, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.PICTURECHARS, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.PICTURECHAR, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// A single picture character followed by a parenthesised repeat count, as in "9(7)".
			// The repeat form needs exactly one character before "(".
			pattern = new ProductionPattern((int) CobolPictureConstants.SPEC_IN_PARANTHESES, "SpecInParantheses");
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.PICTURECHAR, 1, 1);
			alt.AddToken((int) CobolPictureConstants.LP, 1, 1);
			alt.AddProduction((int) CobolPictureConstants.COUNT, 1, 1);
			alt.AddToken((int) CobolPictureConstants.RP, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// The count may arrive as INTEGER, PICTURECHARS or PICTURECHAR. Digits such as "9",
			// "99" or "0" also match the picture character patterns, so the count between
			// parentheses must accept all three token kinds.
			pattern = new ProductionPattern((int) CobolPictureConstants.COUNT, "Count");
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.INTEGER, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.PICTURECHARS, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.PICTURECHAR, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// The decimal marker must be followed by a Spec, so a picture ending in "V" or "."
			// does not parse.
			pattern = new ProductionPattern((int) CobolPictureConstants.DECIMAL_SPEC, "DecimalSpec");
			alt = new ProductionPatternAlternative();
			alt.AddProduction((int) CobolPictureConstants.DECIMAL, 1, 1);
			alt.AddProduction((int) CobolPictureConstants.SPEC, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			pattern = new ProductionPattern((int) CobolPictureConstants.DECIMAL, "Decimal");
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.IMPLIEDDECIMAL, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.EXPLICITDECIMAL, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			pattern = new ProductionPattern((int) CobolPictureConstants.SIGN, "Sign");
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.IMPLIEDSIGN, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.EXPLICITPLUS, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken((int) CobolPictureConstants.EXPLICITMINUS, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

		}
	}

	public class CobolPictureTokenizer : PerCederberg.Grammatica.Runtime.Tokenizer {
		/**
		 * Creates a new tokenizer for the specified input stream.
		 *
		 * @param input the input stream to read from
		 */
		public CobolPictureTokenizer(TextReader input) : base(input, false)
		{
			CreatePatterns();
		}
		/**
		 * Initializes the tokenizer by creating all the token patterns.
		 */
		private void CreatePatterns()
		{
			TokenPattern pattern;

			// PICTURECHAR, PICTURECHARS and INTEGER overlap: "9" matches all three, and "0" or
			// "99" match more than one. The grammar allows for this by accepting each of these
			// kinds where the overlap can occur.
			pattern = new TokenPattern((int) CobolPictureConstants.PICTURECHAR,
				"PICTURECHAR",
				TokenPattern.PatternType.REGEXP,
				"[ABGNX09]");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.PICTURECHARS,
				"PICTURECHARS",
				TokenPattern.PatternType.REGEXP,
				"[ABGNX09]+");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.IMPLIEDDECIMAL,
				"IMPLIEDDECIMAL",
				TokenPattern.PatternType.STRING,
				"V");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.LP,
				"LP",
				TokenPattern.PatternType.STRING,
				"(");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.RP,
				"RP",
				TokenPattern.PatternType.STRING,
				")");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.IMPLIEDSIGN,
				"IMPLIEDSIGN",
				TokenPattern.PatternType.STRING,
				"S");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.EXPLICITPLUS,
				"EXPLICITPLUS",
				TokenPattern.PatternType.STRING,
				"+");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.EXPLICITMINUS,
				"EXPLICITMINUS",
				TokenPattern.PatternType.STRING,
				"-");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.EXPLICITDECIMAL,
				"EXPLICITDECIMAL",
				TokenPattern.PatternType.STRING,
				".");
			AddPattern(pattern);
			pattern = new TokenPattern((int) CobolPictureConstants.INTEGER,
				"INTEGER",
				TokenPattern.PatternType.REGEXP,
				"[0-9]+");
			AddPattern(pattern);
		}
	}
}
