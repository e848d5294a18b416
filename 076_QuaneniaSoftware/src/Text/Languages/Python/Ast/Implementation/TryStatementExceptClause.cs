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
  /// Represents an except clause in a Python try statement.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.2.610.0")]
  public class TryStatementExceptClause : global::QuaneniaSoftware.Text.Parsing.Implementation.AstNodeBase
  {
    
    /// <summary>
    /// Each of these three parts may be null; a null part is left out of the child list rather than
    /// yielded as a null child.
    /// </summary>
    private Expression condition;
    private Statement statement;
    private Expression targetExpression;
    
    /// <summary>
    /// Gets the type ID for this ast node.
    /// </summary>
    /// <value>A <see cref="System.Int32" /> that uniquely identifies this ast type.</value>
    public override int Id 
    {
      get 
      {
        // This number is the node's type ID and must stay distinct from the IDs of the other node
        // types, which run in sequence after it.
        return 14054;
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the condition for the except clause.
    /// </summary>
    /// <value>An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the condition for the except clause.</value>
    public Expression ConditionExpression 
    {
      get 
      {
        return this.condition;
      }
      set 
      {
        // Assigning the same reference again leaves the field untouched; unlike the other two
        // setters here, this one skips equal values.
        if (this.condition != value) 
        {
          this.condition = value;
        }
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Statement" /> representing the true block of code for the syntax.
    /// </summary>
    /// <value>
    /// An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Statement" /> representing the true block of code for the syntax.
    /// </value>
    public Statement Statement 
    {
      get 
      {
        return this.statement;
      }
      set 
      {
        this.statement = value;
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the target for the except clause.
    /// </summary>
    /// <value>A <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the target for the except clause.</value>
    public Expression TargetExpression 
    {
      get 
      {
        return this.targetExpression;
      }
      set 
      {
        this.targetExpression = value;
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
      // The base class may return no enumerator at all, so null means there are no prefix children
      // to pass on.
      if (e != null)
      {
        while (e.MoveNext())
          yield return e.Current;
      }

      // Check
      if (this.condition != null)
        yield return this.condition;

      // Check
      if (this.targetExpression != null)
        yield return this.targetExpression;

      // Check
      if (this.statement != null)
        yield return this.statement;
    }
  }
}
