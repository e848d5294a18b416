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
  /// Represents a while loop.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "21.1.2.0")]
  public class WhileStatement : Statement
  {
    
    /// <summary>
    /// All three parts are optional; the else block is null when the loop has no else clause.
    /// </summary>
    private Expression conditionExpression;
    private Statement elseStatement;
    private Statement loopStatement;
    
    /// <summary>
    /// Gets the type ID for this ast node.
    /// </summary>
    /// <value>A <see cref="System.Int32" /> that uniquely identifies this ast type.</value>
    public override int Id 
    {
      get 
      {
        // This type ID distinguishes while loops from the other node types and must stay unique
        // among them.
        return 14058;
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the condition for the statement.
    /// </summary>
    /// <value>An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> representing the condition for the statement.</value>
    public Expression ConditionExpression 
    {
      get 
      {
        return this.conditionExpression;
      }
      set 
      {
        // Setting the same reference again is a no-op; with no further side effect, the check only
        // skips the store.
        if (this.conditionExpression != value) 
        {
          this.conditionExpression = value;
        }
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Statement" /> representing the else block of code for the statement.
    /// </summary>
    /// <value>An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Statement" /> representing the else block of code for the statement.</value>
    public Statement ElseStatement 
    {
      get 
      {
        return this.elseStatement;
      }
      set 
      {
        if (this.elseStatement != value) 
        {
          this.elseStatement = value;
        }
      }
    }
    /// <summary>
    /// Gets/sets the <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Statement" /> representing the block of code for the loop.
    /// </summary>
    /// <value>
    /// An <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Statement" /> representing the block of code for the loop.
    /// </value>
    public Statement LoopStatement 
    {
      get 
      {
        return this.loopStatement;
      }
      set 
      {
        if (this.loopStatement != value) 
        {
          this.loopStatement = value;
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
      // When the base supplies no enumerator, only this node's own parts are yielded.
      if (e != null)
      {
        while (e.MoveNext())
          yield return e.Current;
      }

      // Check
      if (this.conditionExpression != null)
        yield return this.conditionExpression;

      // Check
      if (this.loopStatement != null)
        yield return this.loopStatement;

      // Check
      if (this.elseStatement != null)
        yield return this.elseStatement;
    }
  }
}
