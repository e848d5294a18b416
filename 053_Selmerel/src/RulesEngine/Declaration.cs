/*
 * A statement pairing a name with its initializing expression.
 */
namespace Selmerel.RulesEngine {
  public class Declaration : Statement {
    public string Name;
    public AeExpression InitializationExpression;
  }
}
