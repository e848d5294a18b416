using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.RulesEngine;


namespace Selmerel.Transfer;

/// <summary>
/// Modifies the parameter path in an expression.
/// </summary>
internal class RenameExpressionParameterPath : AeRewriterBase {
  #region Instance Fields

  /// <summary>
  /// Returns the rewritten path; MemberAccess and Identifier cast its result to string.
  /// </summary>
  private Func<ExpressionContext, Object> m_getNewPath;

  private ExpressionContext m_expContext;

  private Stack<AeExpression> _MemberAccessStack;
  #endregion

  #region Constructors

  public RenameExpressionParameterPath(Func<ExpressionContext, Object> getNewPath, ExpressionContext expContext=null) {
    m_getNewPath = getNewPath;
    m_expContext = expContext;
    _MemberAccessStack = new Stack<AeExpression>();
  }

  #endregion

  #region Instance Properties

  ExpressionContext _ExpressionContext { get { return m_expContext; } }
  #endregion


  #region Instance Methods

  protected override AeExpression RunVisitor(AeExpression expr) {
    return expr.Accept(this);
  }

  public override AeExpression MemberAccess(AeMemberAccess node) {
    // The whole member access is rebuilt from the returned path, so "a.b" may become "Vars.a.b"
    // (left "Vars", right "a.b") or collapse to a single identifier.
    string path = node.Left.Expression + "." + node.Right.Expression;
    string replacedPath = (string)m_getNewPath(GetNewRenameContext(path));

    var paths = replacedPath.Split('.');
    if (paths.Length == 1) {
      // no met access in standalone identifier without member access

      // move left most identifer to identifier
      return new AeIdentifier(replacedPath);
    } else {
      // more the two paths

      // remove .
      var memAccessExpression = string.Join(".", paths.Skip(1));
      return new AeMemberAccess(new AeIdentifier(paths[0]), new AeIdentifier(memAccessExpression));
    }
  }

  public override AeExpression Identifier(AeIdentifier node) {
    // Identifiers inside a member access are left to MemberAccess so they are not renamed twice.
    if (IsStandAloneIdentifier()) {
      // identifier without member access
      string path = (string)m_getNewPath(GetNewRenameContext(node.Token)); 
      string[] pathNodes = path.Split('.');
      if (pathNodes.Length == 1)
        return new AeIdentifier(path);

      // The first node is the left side; all further nodes form the right side.
      return new AeMemberAccess(new AeIdentifier(pathNodes[0]), new AeIdentifier(string.Join(".", pathNodes.Skip(1))));
    }
    
    return node;
  }






  /// <summary>
  /// Returns if the the later identifier is stand alone identifier or is part of member access
  /// For example in member access expression a.b b's identifier will return false
  /// </summary>
  /// <returns></returns>
  private bool IsStandAloneIdentifier()
  {
    return _MemberAccessStack.Count==0;
  }

  private ExpressionContext GetNewRenameContext(string newPath)
  {
    // With no context the container is null, so reserved field names are never matched.
    ExpressionContext renameContext = _ExpressionContext ?? new ExpressionContext(null, string.Empty);

    return new ExpressionContext(renameContext.ExpressionContainer, newPath);
  }

  #endregion

  #region Methods - Protected

  /// <summary>
  /// The push and pop keep a nesting count that IsStandAloneIdentifier reads; they must stay
  /// balanced.
  /// </summary>
  public override void PreMemberAccess(AeMemberAccess aeMemberAccess)  {
    _MemberAccessStack.Push(aeMemberAccess);
  }

  public override void PostMemberAccess(AeMemberAccess aeMemberAccess) {
    _MemberAccessStack.Pop();
  }
  
  #endregion
}
