/*
 * Turns rule expression text into a tree of Ae expression objects. BuildTree normalizes the text,
 * runs RulesParser, and hands the parse tree to BuildExprTree, which dispatches on each node's
 * RulesConstants id to the helpers below. Operator chains, member accesses and indexers arrive as
 * a first child followed by Rest siblings. The helpers fold them left by recursing on a child
 * index, each new node wrapping the one built so far. Any failure inside BuildTree, from blank
 * input to parse errors, reaches the caller as a LangException.
 */
using System;
using System.IO;
using Selmerel.Parser;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.RulesEngine {
  public class RuleTreeBuilder {
    /// <summary>
    /// Reads an ArgumentList node, whose children are LP, a first Expression, zero or more
    /// RestArguments (COMMA then Expression) and RP, or only LP and RP for an empty list.
    /// </summary>
    static AeArguments BuildArguments(Node node) {
      AeArguments args = new AeArguments() { TextRange = GetTextRange(node) };

      // Only the empty form "()" has fewer than three children, and it yields an AeArguments with
      // no arguments.
      if (node.GetChildCount() < 3) {
        // empty args
        return args;
      }

      // Skips the parentheses at both ends. For "(a, b)" the count is 4: index 1 is the Expression
      // a, and index 2 is a RestArguments whose child 1 is b.
      for (int ii = 1; ii < node.GetChildCount() - 1; ii++) {
        if (ii == 1) {
          args.AddArgument(new AeArgument(BuildExprTree(node.GetChildAt(ii))));
        } else {
          args.AddArgument(new AeArgument(BuildExprTree(node.GetChildAt(ii).GetChildAt(1))));
        }
      }

      return args;
    }

    /// <summary>
    /// Builds a one-line range at the node's start. Only a token gets a width, its image length, so
    /// a token "abc" at column 5 spans columns 5 to 8. A production node gets an empty range at its
    /// start.
    /// </summary>
    static EditorTextRange GetTextRange(Node node) {
      var textRange = new EditorTextRange {
        StartLine = node.GetStartLine(),
      };

      textRange.StartColumn = textRange.EndColumn = node.GetStartColumn();

      textRange.EndLine = node.GetStartLine();

      var token = node as Token;

      if (token != null) {
        textRange.EndColumn += token.GetImage().Length;
      }

      return textRange;
    }

    /// <summary>
    /// Continues an Identifier node from its RestIdentifier child at startNode, with left holding
    /// the expression built so far. For "a.b[0]" this gives a, then AeMemberAccess(a, b), then an
    /// AeIndexer over that with 0. A child that is neither a dot nor an indexer leaves the result
    /// null.
    /// </summary>
    static AeExpression BuildRestIdentifier(AeExpression left, Node parent,
                                            int startNode) {
      Node rest = parent.GetChildAt(startNode);
      AeExpression expr = null;

      var x = rest.GetChildAt(0);

      switch ((RulesConstants)x.GetId()) {
        case RulesConstants.DOT:
          expr = BuildIdentifier(parent, startNode, left);
          break;

        case RulesConstants.INDEXER_ARGUMENT:
          // IndexerArgument children are LSB, Expression and RSB, so the index expression is child
          // 1.
          var e = BuildExprTree(x.GetChildAt(1));
          expr = new AeIndexer(left, e);

          if (parent.GetChildCount() > startNode + 1) {
            expr = BuildRestIdentifier(expr, parent, startNode + 1);
          }
          break;
      }

      return expr;
    }

    static AeExpression BuildIdentifierOrFunction(Node node) {
      // Child 0 is the Identifier production; child 1, when present, is the ArgumentList that
      // makes this a call.
      AeExpression expr = BuildIdentifier(node.GetChildAt(0), 0, null);

      if (node.GetChildCount() == 1) {
        return expr;
      }

      Node array = node.GetChildAt(1);
      var args = BuildArguments(array);

      // Only a bare name is flagged as a function; for "a.b(x)" the callee is a member access and
      // gets no flag here.
      var ident = expr as AeIdentifier;
      if (ident != null) {
        ident.IsFunction = true;
      }
      expr = new AeFunction(expr, args);
      // The call's range is taken from the argument list node, so it is an empty range at its
      // opening parenthesis.
      expr.TextRange = GetTextRange(array);

      return expr;
    }


    static AeExpression BuildIdentifier(Node node, int startNode,
                                        AeExpression left) {
      int count = node.GetChildCount();
      // With startNode 0 the name is the Identifier's first token; otherwise child startNode is a
      // RestIdentifier whose child 1 is the name after the DOT.
      Node ident = startNode == 0 ? node.GetChildAt(startNode) :
        node.GetChildAt(startNode).GetChildAt(1);
      AeExpression expr = new AeIdentifier(((Token)ident).GetImage()) {
        TextRange = GetTextRange(ident),
      };

      if (left != null) {
        expr = new AeMemberAccess(left, expr);
      }

      if (count > startNode + 1) {
        expr = BuildRestIdentifier(expr, node, startNode + 1);
      }

      return expr;
    }

    /// <summary>
    /// Maps an operator token id to its binary operator; any id without a case here, COMPARISON
    /// among them, yields None.
    /// </summary>
    public static AeBinaryOpType GetBinaryOperator(RulesConstants oper) {
      AeBinaryOpType op = AeBinaryOpType.None;

      switch (oper) {
        case RulesConstants.OR:
          return AeBinaryOpType.Or;

        case RulesConstants.AND:
          return AeBinaryOpType.And;

        case RulesConstants.PLUS:
          return AeBinaryOpType.Plus;

        case RulesConstants.MINUS:
          return AeBinaryOpType.Minus;

        case RulesConstants.MULTIPLY:
          return AeBinaryOpType.Multiply;

        case RulesConstants.DIVIDE:
          return AeBinaryOpType.Divide;

        case RulesConstants.MODULO:
          return AeBinaryOpType.Modulo;
      }

      return op;
    }

    /// <summary>
    /// Folds the Rest children of a binary-level node, from startChild onward, into left. Each Rest
    /// child holds the operator token at index 0 and the right operand at index 1. For "a - b + c"
    /// the result is Plus(Minus(a, b), c).
    /// </summary>
    static AeExpression BuildRestBinary(AeExpression left, Node node, int startChild) {
      int count = node.GetChildCount();
      Node restOr = node.GetChildAt(startChild);
      var opId = (RulesConstants)restOr.GetChildAt(0).GetId();
      AeExpression right = BuildExprTree(restOr.GetChildAt(1));

      AeExpression expr = null;

      switch (opId) {
        // For IN and NOTIN the right operand is an ArgumentList built by BuildArguments, so the
        // cast to AeArguments holds.
        case RulesConstants.IN:
        case RulesConstants.NOTIN:
          expr = new AeInClause() {
            Left = left,
            Args = (AeArguments)right,
            IsNot = (opId == RulesConstants.NOTIN),
          };
          break;

        default:
          expr = AeBinaryOp.Create(GetBinaryOperator(opId), left, right);
          break;
      }

      expr.TextRange = GetTextRange(restOr.GetChildAt(0));

      if (count > startChild + 1) {
        return BuildRestBinary(expr, node, startChild + 1);
      }

      return expr;
    }

    /// <summary>
    /// Atom2 has three shapes: LP Expression RP, an IdentifierOrFunction, or an Atom. Child 0 tells
    /// them apart, and any other child yields null.
    /// </summary>
    static AeExpression Atom2(Node node) {
      Node child = node.GetChildAt(0);
      switch ((RulesConstants)child.GetId()) {
        case RulesConstants.LP:
          return new AeParentheses(BuildExprTree(node.GetChildAt(1)));

        case RulesConstants.IDENTIFIER_OR_FUNCTION:
          return BuildIdentifierOrFunction(node.GetChildAt(0));

        case RulesConstants.ATOM:
          return BuildAtom(child);
      }

      return null;
    }

    public static AeUnaryOpType GetUnaryOperator(RulesConstants oper) {
      AeUnaryOpType op = AeUnaryOpType.None;

      switch (oper) {
        case RulesConstants.PLUS:
          op = AeUnaryOpType.Plus;
          break;

        case RulesConstants.MINUS:
          op = AeUnaryOpType.Minus;
          break;

        case RulesConstants.NOT:
          op = AeUnaryOpType.Not;
          break;
      }

      return op;
    }

    /// <summary>
    /// UnaryAtom is either an Atom2 alone, or one prefix operator token followed by an Atom2 at
    /// child 1; the unary node takes the operator's range.
    /// </summary>
    static AeExpression UnaryAtom(Node node) {
      Node child = node.GetChildAt(0);
      var opId = child.GetId();

      switch ((RulesConstants)opId) {
        case RulesConstants.NOT:
        case RulesConstants.MINUS:
        case RulesConstants.PLUS:
          var expr = AeUnaryOp.Create(GetUnaryOperator((RulesConstants)child.GetId()),
                                      Atom2(node.GetChildAt(1)));
          expr.TextRange = GetTextRange(child);
          return expr;

        case RulesConstants.ATOM2:
          return Atom2(node.GetChildAt(0));
      }

      return null;
    }

    /// <summary>
    /// Atom wraps a single literal token, whose id and text go to AeConstant.Create.
    /// </summary>
    static AeExpression BuildAtom(Node node) {
      var atom = (Token)node.GetChildAt(0);

      switch ((RulesConstants)atom.GetId()) {
        case RulesConstants.TRUE:
        case RulesConstants.FALSE:
        case RulesConstants.NULL:
        case RulesConstants.NULLINTEGER:
        case RulesConstants.NULLREAL:
        case RulesConstants.NULLSTRING:
        case RulesConstants.NULLBOOLEAN:
        case RulesConstants.NULLDATE:
        case RulesConstants.CCON:
        case RulesConstants.CCONWITHAT:
        case RulesConstants.DCON:
        case RulesConstants.ICON:
        case RulesConstants.RCON:
          var expr = AeConstant.Create((RulesConstants)atom.GetId(), atom.GetImage());
          expr.TextRange = GetTextRange(atom);
          return expr;
      }

      // Any token id not listed above is rejected.
      throw new LangException(string.Format("Invalid token '{0}'.", atom.GetImage()));
    }

    /// <summary>
    /// Dispatches on the node's production id. FinalExpr (Expression then SEMICOLON) and Expression
    /// both pass on to child 0.
    /// </summary>
    static AeExpression BuildExprTree(Node node, int startChild) {
      int count = node.GetChildCount();

      switch ((RulesConstants)node.GetId()) {
        case RulesConstants.FINAL_EXPR:
          return BuildExprTree(node.GetChildAt(0));

        case RulesConstants.EXPRESSION:
          return BuildExprTree(node.GetChildAt(0));

        case RulesConstants.ARGUMENT_LIST:
          return BuildArguments(node);

        case RulesConstants.COMPARISON:
        case RulesConstants.OR_CONDITION:
        case RulesConstants.AND_CONDITION:
        case RulesConstants.CONDITION:
        case RulesConstants.TERM:
        case RulesConstants.FACTOR:
          // A level holding only its first operand adds no node of its own, so "a" stays a bare
          // identifier.
          if (count == startChild + 1) {
            return BuildExprTree(node.GetChildAt(startChild));
          }

          return BuildRestBinary(BuildExprTree(node.GetChildAt(startChild)),
                                 node, startChild + 1);

        case RulesConstants.ATOM2:
          return Atom2(node);

        case RulesConstants.UNARY_ATOM:
          return UnaryAtom(node);
      }

      return null;
    }

    static AeExpression BuildExprTree(Node node) {
      return BuildExprTree(node, 0);
    }

    public static AeExpression BuildTree(string expression) {
      try {
        // Null, empty and whitespace-only text is refused, and the catch below re-wraps this
        // LangException as well.
        if (string.IsNullOrWhiteSpace(expression)) {
          throw new LangException("Expression is null.");
        }

        expression = expression.TrimEnd();

        // FinalExpr requires a trailing semicolon, so "a + 1" becomes "a + 1;" while "a + 1;" is
        // left alone. Trimming first keeps trailing blanks from hiding an existing semicolon.
        if (expression[expression.Length - 1] != ';') {
          expression = expression + ";";
        }

        var input = new RulesParser(new StringReader(expression));

        return BuildExprTree(input.Parse());
      } catch (Exception ex) {
        throw new LangException(ex.Message, ex);
      }
    }
  }
}
