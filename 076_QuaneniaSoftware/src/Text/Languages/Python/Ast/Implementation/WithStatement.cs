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
  /// Represents a with statement.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "21.1.2.0")]
  public class WithStatement : Statement
  {
    
    /// <summary>
    /// Any of the statement, context and target may be null; IsAsync is a flag only and never
    /// appears as a child.
    /// </summary>
    private Statement statement;
    private Expression contextExpression;
    private bool isAsync;
    private Expression targetExpression;
    
    /// <summary>
    /// Gets the type ID for this ast node.
    /// </summary>
    /// <value>A <see cref="System.Int32" /> that uniquely identifies this ast type.</value>
    public override int Id 
    {
      get 
      {
        // This ID identifies with statements among the node types and must not be reused by
        // another node.
        return 14059;
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Statement" /> representing the body for the statement.
    /// </summary>
    /// <value>An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Statement" /> representing the body for the statement.</value>
    public Statement ChildStatement 
    {
      get 
      {
        return this.statement;
      }
      set 
      {
        if (this.statement != value) 
        {
          this.statement = value;
        }
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the current context expression.
    /// </summary>
    /// <value>An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the context expression.</value>
    public Expression ContextExpression 
    {
      get 
      {
        return this.contextExpression;
      }
      set 
      {
        // Unlike the other setters here, this one assigns without comparing first, which gives the
        // same result.
        this.contextExpression = value;
      }
    }
    /// <summary>
    /// Gets/sets whether the with statement is asynchronous.
    /// </summary>
    /// <value><c>true</c> if the with statement is asynchronous; otherwise, <c>false</c>.</value>
    public bool IsAsync 
    {
      get 
      {
        return this.isAsync;
      }
      set 
      {
        if (this.isAsync != value) 
        {
          this.isAsync = value;
        }
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the current target expression.
    /// </summary>
    /// <value>An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the target expression.</value>
    public Expression TargetExpression 
    {
      get 
      {
        return this.targetExpression;
      }
      set 
      {
        if (this.targetExpression != value) 
        {
          this.targetExpression = value;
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
      // The base class may return null, meaning no prefix children precede this node's own parts.
      if (e != null)
      {
        while (e.MoveNext())
          yield return e.Current;
      }

      // Check
      if (this.contextExpression != null)
        yield return this.contextExpression;

      // Check
      if (this.targetExpression != null)
        yield return this.targetExpression;

      // Check
      if (this.statement != null)
        yield return this.statement;
    }
  }
}
