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
  using QuaneniaSoftware.Text.Languages.Python.Ast;
  using System;
  using System.Collections;
  using System.Collections.Generic;

  /// <summary>
  /// Represents a tuple expression.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.2.610.0")]
  public class TupleExpression : Expression
  {
    
    /// <summary>
    /// The list stays null until the Items getter is first read, so an empty tuple costs no
    /// allocation.
    /// </summary>
    private IList<Expression> items;
    
    /// <summary>
    /// Gets the type ID for this ast node.
    /// </summary>
    /// <value>A <see cref="System.Int32" /> that uniquely identifies this ast type.</value>
    public override int Id 
    {
      get 
      {
        return 14055;
      }
    }
    /// <summary>
    /// Gets the collection of <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> objects representing the expressions within the tuple expression.
    /// </summary>
    /// <value>A collection of <see cref="QuaneniaSoftware.Text.Languages.Python.Ast.Expression" /> objects.</value>
    public IList<Expression> Items 
    {
      get 
      {
        // Create the list, if needed
        if (this.items == null)
          this.items = new List<Expression>();
        // Reading Items always returns a list, creating an empty one on first access; that read
        // alone makes the list non-null.
        return this.items;
      }
    }
    /// <summary>
    /// Gets whether this expression has any expression within the tuple.
    /// </summary>
    /// <value><c>true</c> if any items are in the tuple; otherwise, <c>false</c>.</value>
    public bool HasItems 
    {
      get 
      {
        // HasItems checks the field directly, so asking it never creates the list, and both a null
        // list and an empty list report false.
        return ((this.items != null) && (this.items.Count > 0));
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
      if (e != null)
      {
        while (e.MoveNext())
          yield return e.Current;
      }

      // Check
      if (this.items != null)
      {
        // Enumerate items
        IEnumerator<Expression> ee = this.items.GetEnumerator();
        // The try/finally disposes the list enumerator even when a caller stops iterating early,
        // since disposing the iterator runs the finally block.
        try
        {
          while (ee.MoveNext())
          {
            Expression item = ee.Current;
            // A null entry may sit in the list; it is skipped rather than yielded, so the child
            // count can be less than Items.Count.
            if (item != null)
              yield return item;
          }
        }
        finally
        {
          ee.Dispose();
        }
      }
    }
  }
}
