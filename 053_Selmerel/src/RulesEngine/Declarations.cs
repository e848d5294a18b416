/*
 * Defines the node types of a parsed rule program. There are statements for declarations, rules,
 * functions, loops, conditionals, switch and try/catch blocks, each holding its child expressions
 * and nested StatementLists. The nodes are plain public fields with no behavior. Typed lists wrap
 * CollectionBase so callers add and read elements without casting. Every node carries its source
 * line, column and text plus a Container link to its enclosing statement, and nothing in these
 * classes fills them in.
 */
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
    #region Declaration Statement

    public class DeclarationList : System.Collections.CollectionBase
    {
        public Declaration this[int index]
        {
            get
            {
                // The cast throws InvalidCastException if an object of another type was stored
                // through the base's untyped IList view.
                return (Declaration)List[index];
            }

            set
            {
                List[index] = value;
            }
        }

        public void Add(Declaration declaration)
        {
            List.Add(declaration);
        }
    }

    public class DeclarationStatement : Statement
    {
        public TypeInfo Type;
        /// <summary>
        /// Child lists start empty rather than null, so code walking the tree can iterate them
        /// without null checks; the same holds for every statement list initialized with new() in
        /// this file.
        /// </summary>
        public DeclarationList Declarations = new();
    }

    #endregion

    #region Rule declaration

    /// <summary>
    /// Rule is a single node of the compiled expression tree.
    /// </summary>
    /// <remarks>
    /// This class is used to represent a rule definition.
    /// </remarks>
    public class RuleDefinition : Statement
    {
        public string Name;
        public StatementList Statements = new();
    }

    #endregion

    #region DoStatement

    public class DoStatement : Statement
    {
        public AeExpression Condition;
        public StatementList Statements = new();
    }

    #endregion

    #region Exit statements

    /// <summary>
    /// Return, continue and break share this base, so a single type test can detect any statement
    /// that leaves a block.
    /// </summary>
    public class ExitStatement : Statement
    {
    }

    public class ReturnStatement : ExitStatement
    {
        public AeExpression ReturnExpression;
    }

    public class ContinueStatement : ExitStatement
    {
    }

    public class BreakStatement : ExitStatement
    {
    }

    #endregion

    #region For statement

    public class ForStatement : Statement
    {
        /// <summary>
        /// Loop bounds are typed as Expression, while the conditions elsewhere in this file use
        /// AeExpression.
        /// </summary>
        public Expression StartExpression;
        public Expression StepExpression;
        public Expression StopExpression;
        public StatementList Statements = new();
    }

    public class ForeachStatement : Statement
    {
        public Expression Collection;
        /// <summary>
        /// The loop variable is kept as a whole declaration statement, so it carries a type as well
        /// as its name.
        /// </summary>
        public DeclarationStatement VariableDeclaration;
        public StatementList Statements = new();
    }

    #endregion

    #region Common classes

    public class TypeInfo
    {
        public string Name;
        public Type Type;
        /// <summary>
        /// A type can be given by name, as a resolved system Type or as an expression; these
        /// classes require none of the three to be filled.
        /// </summary>
        public AeExpression TypeExpression;
    }

    public class DeclarationParameter
    {
        public string Name;
        public TypeInfo Type;
    }

    public class DeclarationParameterList : System.Collections.CollectionBase
    {
        public DeclarationParameter this[int index]
        {
            get
            {
                return (DeclarationParameter)List[index];
            }

            set
            {
                List[index] = value;
            }
        }

        public void Add(DeclarationParameter parameter)
        {
            List.Add(parameter);
        }
    }

    #endregion

    #region FunctionDefinition

    public class FunctionDefinition : Statement
    {
        public string Name;
        public DeclarationParameterList Parameters = new();
        public TypeInfo ReturnType;
        public StatementList Statements = new();
    }

    #endregion

    #region IfStatement

    public class IfStatement : Statement
    {
        public AeExpression Condition;
        public StatementList ElseStatements = new();
        public StatementList ThenStatements = new();
    }

    #endregion

    #region Statement

    /// <summary>
    /// Statement is a single node of the compiled expression tree.
    /// </summary>
    public class Statement
    {
        public int Column;
        /// <summary>
        /// Container points to the enclosing statement, which lets code walk upward from any node.
        /// </summary>
        public Statement Container;
        public int Line;
        public string Text;
    }

    public class StatementList : System.Collections.CollectionBase
    {
        public Statement this[int index]
        {
            get
            {
                return (Statement)List[index];
            }

            set
            {
                List[index] = value;
            }
        }

        public void Add(Statement statement)
        {
            List.Add(statement);
        }
    }

    #endregion

    #region SWITCH STATEMENT

    public class SwitchStatement : Statement
    {
        public AeExpression SwitchExpression;
        public CaseList Cases = new();
    }

    public class CaseStatement : Statement
    {
        public AeExpression CaseExpression;
        /// <summary>
        /// The default case is marked by a flag on an ordinary case rather than stored separately
        /// from the others.
        /// </summary>
        public bool HasBreak;
        public bool IsDefault;
        public StatementList Statements = new();
    }

    public class CaseList : System.Collections.CollectionBase
    {
        public CaseList this[int index]
        {
            get
            {
                return (CaseList)List[index];
            }

            set
            {
                List[index] = value;
            }
        }

        public void Add(CaseStatement statement)
        {
            List.Add(statement);
        }
    }

    #endregion

    #region TryCatchStatement

    public class TryCatchStatement : Statement
    {
        /// <summary>
        /// Try, catch and finally are separate nodes, each with its own statement list; the catch
        /// names its exception through a Declaration.
        /// </summary>
        public CatchStatement CatchBlock;
        public FinallyStatement FinallyBlock;
        public TryStatement TryBlock;
    }

    public class TryStatement : Statement
    {
        public StatementList Statements = new();
    }

    public class CatchStatement : Statement
    {
        public Declaration ExceptionDeclaration;
        public StatementList Statements = new();
    }

    public class FinallyStatement : Statement
    {
        public StatementList Statements = new();
    }

    #endregion

    #region WhileStatement

    public class WhileStatement : Statement
    {
        public AeExpression Condition;
        public StatementList Statements = new();
    }

    #endregion
}
