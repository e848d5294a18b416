namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
  using QuaneniaSoftware.Text;
  using QuaneniaSoftware.Text.Implementation;
  using QuaneniaSoftware.Text.Parsing;
  using QuaneniaSoftware.Text.Parsing.Implementation;
  using QuaneniaSoftware.Text.Lexing;
  using QuaneniaSoftware.Text.Lexing.Implementation;
  using QuaneniaSoftware.Text.Languages.Python.Lexing;
  using QuaneniaSoftware.Text.Languages.Python.Lexing.Implementation;
  using QuaneniaSoftware.Text.Languages.Python;
  using QuaneniaSoftware.Text.Languages.Python.Ast;
  using System;
  using System.Collections;
  using System.Collections.Generic;

  /// <summary>
  /// Represents a unary operator expression.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.2.610.0")]
  public class UnaryOperatorExpression : Expression
  {
    
    /// <summary>
    /// The operand may be null, in which case the node reports no children beyond those of the base
    /// class.
    /// </summary>
    private Expression childExpression;
    private OperatorKind operatorKind;
    
    /// <summary>
    /// Gets the type ID for this ast node.
    /// </summary>
    /// <value>A <see cref="System.Int32" /> that uniquely identifies this ast type.</value>
    public override int Id 
    {
      get 
      {
        // This ID must not clash with the neighbouring node types' IDs, which are numbered
        // consecutively.
        return 14057;
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the child for the unary operation.
    /// </summary>
    /// <value>An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the child for the unary operation.</value>
    public Expression ChildExpression 
    {
      get 
      {
        return this.childExpression;
      }
      set 
      {
        // The equality check only avoids a redundant store; no other action depends on whether the
        // value changed.
        if (this.childExpression != value) 
        {
          this.childExpression = value;
        }
      }
    }
    /// <summary>
    /// Gets/sets the operator for the operation.
    /// </summary>
    /// <value>The operator for the operation.</value>
    public OperatorKind Operator 
    {
      get 
      {
        return this.operatorKind;
      }
      set 
      {
        // The operator kind is a plain value and is not listed as a child node, so changing it
        // leaves the child enumeration unchanged.
        if (this.operatorKind != value) 
        {
          this.operatorKind = value;
        }
      }
    }

    /// <summary>
    /// Returns an <see cref="IEnumerator{T}" /> instance that can be used to enumerate the <see cref="IAstNode" /> children of this instance.
    /// </summary>
    /// <value>An enumerator that can be used to enumerate the ast node children of this instance.</value>
    protected override IEnumerator<IAstNode> GetChildrenEnumerator()
    {
      // Enumerate prefix
      IEnumerator<IAstNode> e = base.GetChildrenEnumerator();
      // The base may hand back no enumerator, and null is read as having no prefix children.
      if (e != null)
      {
        while (e.MoveNext())
          yield return e.Current;
      }

      // Check
      if (this.childExpression != null)
        yield return this.childExpression;
    }
  }
}
