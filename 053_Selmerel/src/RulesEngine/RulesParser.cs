/*
 * Defines the grammar for rule expressions as Grammatica production patterns, which a
 * recursive-descent parser applies to tokens from RulesTokenizer. Both constructors register all
 * patterns before any Parse call. Productions nest from FinalExpr down through OrCondition,
 * AndCondition, Condition, Term, Factor and UnaryAtom to atoms. This nesting fixes precedence: the
 * deeper a level, the tighter it binds. Each binary level is a first operand followed by zero or
 * more Rest nodes, each holding an operator and the next operand, and RuleTreeBuilder folds that
 * shape into left-associative trees.
 */
using System.IO;

using PerCederberg.Grammatica.Runtime;

namespace Selmerel.RulesEngine {
public class RulesParser : RecursiveDescentParser {

    /// <summary>
    /// Id for the synthetic production grouping IN and NOTIN, which has no member in
    /// RulesConstants.
    /// </summary>
    private enum SynteticPatterns {
        SUBPRODUCTION_1 = 3001
    }

    public RulesParser(TextReader input)
        : base(input) {

        // Patterns are registered in the constructor, so the grammar is complete before the first
        // Parse call.
        CreatePatterns();
    }

    /// <summary>
    /// Same as above, but with a RulesAnalyzer handed to the base parser; RuleTreeBuilder uses the
    /// one-argument form.
    /// </summary>
    public RulesParser(TextReader input, RulesAnalyzer analyzer)
        : base(input, analyzer) {

        CreatePatterns();
    }

    /// <summary>
    /// Gives the base parser RulesTokenizer as its token source, and that tokenizer produces the
    /// token ids these productions refer to.
    /// </summary>
    protected override Tokenizer NewTokenizer(TextReader input) {
        return new RulesTokenizer(input);
    }

    /// <summary>
    /// Each alternative lists its elements in order, each with a minimum and maximum count: 1,1
    /// means exactly once, 0,1 optional, and 0,-1 any number of repetitions. Child positions in the
    /// parse tree follow this order, and RuleTreeBuilder reads children by index, so reordering
    /// elements breaks tree building.
    /// </summary>
    private void CreatePatterns() {
        ProductionPattern                production;
        ProductionPatternAlternative     alt;

        // Creation of FinalExpr production pattern
        production = new ProductionPattern((int) RulesConstants.FINAL_EXPR,
                                           "FinalExpr");
        // A whole input is one Expression followed by a required SEMICOLON. BuildTree appends the
        // semicolon when it is missing and uses only child 0.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.EXPRESSION, 1, 1);
        alt.AddToken((int) RulesConstants.SEMICOLON, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of Expression production pattern
        production = new ProductionPattern((int) RulesConstants.EXPRESSION,
                                           "Expression");
        // Expression is a single OrCondition. Parentheses, argument lists and indexers all refer
        // to Expression, so each of them restarts at the loosest level.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.OR_CONDITION, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of OrCondition production pattern
        production = new ProductionPattern((int) RulesConstants.OR_CONDITION,
                                           "OrCondition");
        // The loosest level: an AndCondition followed by any number of RestOrCondition nodes. "a
        // or b or c" gives children AndCondition, RestOrCondition and RestOrCondition, which
        // RuleTreeBuilder folds into (a or b) or c.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.AND_CONDITION, 1, 1);
        alt.AddProduction((int) RulesConstants.REST_OR_CONDITION, 0, -1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of RestOrCondition production pattern
        production = new ProductionPattern((int) RulesConstants.REST_OR_CONDITION,
                                           "RestOrCondition");
        // The OR token sits at child 0 and the operand at child 1, the positions BuildRestBinary
        // reads.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.OR, 1, 1);
        alt.AddProduction((int) RulesConstants.AND_CONDITION, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of AndCondition production pattern
        production = new ProductionPattern((int) RulesConstants.AND_CONDITION,
                                           "AndCondition");
        // Each OR operand is a whole AndCondition, so and binds tighter: "a or b and c" parses as
        // a or (b and c).
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.CONDITION, 1, 1);
        alt.AddProduction((int) RulesConstants.REST_AND_CONDITION, 0, -1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of RestAndCondition production pattern
        production = new ProductionPattern((int) RulesConstants.REST_AND_CONDITION,
                                           "RestAndCondition");
        // Same shape as RestOrCondition, with AND at child 0.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.AND, 1, 1);
        alt.AddProduction((int) RulesConstants.CONDITION, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of Condition production pattern
        production = new ProductionPattern((int) RulesConstants.CONDITION,
                                           "Condition");
        // Comparisons and membership tests bind tighter than and/or but looser than arithmetic.
        // The repetition lets "a < b = c" parse, with two RestCondition children.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.TERM, 1, 1);
        alt.AddProduction((int) RulesConstants.REST_CONDITION, 0, -1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of RestCondition production pattern
        production = new ProductionPattern((int) RulesConstants.REST_CONDITION,
                                           "RestCondition");
        // First alternative: one COMPARISON token, which covers every relational operator,
        // followed by a Term.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.COMPARISON, 1, 1);
        alt.AddProduction((int) RulesConstants.TERM, 1, 1);
        production.AddAlternative(alt);
        // Second alternative: in or notin followed by a parenthesized list, as in "x in (1, 2)".
        // Since Subproduction1 is synthetic, its token lands directly at child 0 of RestCondition,
        // with the ArgumentList at child 1.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) SynteticPatterns.SUBPRODUCTION_1, 1, 1);
        alt.AddProduction((int) RulesConstants.ARGUMENT_LIST, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of Term production pattern
        production = new ProductionPattern((int) RulesConstants.TERM,
                                           "Term");
        // Addition and subtraction: a Factor followed by any number of RestTerm nodes.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.FACTOR, 1, 1);
        alt.AddProduction((int) RulesConstants.REST_TERM, 0, -1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of RestTerm production pattern
        production = new ProductionPattern((int) RulesConstants.REST_TERM,
                                           "RestTerm");
        // PLUS and MINUS are separate alternatives at the same precedence. Each places its
        // operator at child 0 and the Factor at child 1.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.PLUS, 1, 1);
        alt.AddProduction((int) RulesConstants.FACTOR, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.MINUS, 1, 1);
        alt.AddProduction((int) RulesConstants.FACTOR, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of Factor production pattern
        production = new ProductionPattern((int) RulesConstants.FACTOR,
                                           "Factor");
        // The multiplicative level binds tighter than Term, so "a + b * c" parses as a + (b * c).
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.UNARY_ATOM, 1, 1);
        alt.AddProduction((int) RulesConstants.REST_FACTOR, 0, -1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of RestFactor production pattern
        production = new ProductionPattern((int) RulesConstants.REST_FACTOR,
                                           "RestFactor");
        // Three alternatives, for *, / and %, all at one precedence, so "a / b * c" folds to (a /
        // b) * c.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.MULTIPLY, 1, 1);
        alt.AddProduction((int) RulesConstants.UNARY_ATOM, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.DIVIDE, 1, 1);
        alt.AddProduction((int) RulesConstants.UNARY_ATOM, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.MODULO, 1, 1);
        alt.AddProduction((int) RulesConstants.UNARY_ATOM, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of UnaryAtom production pattern
        production = new ProductionPattern((int) RulesConstants.UNARY_ATOM,
                                           "UnaryAtom");
        // A plain Atom2 with no operator; its only child is the Atom2 node.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.ATOM2, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        // Each prefixed form allows a single operator, because its operand is Atom2 rather than
        // UnaryAtom. "not not a" is rejected, while "not (not a)" parses.
        alt.AddToken((int) RulesConstants.NOT, 1, 1);
        alt.AddProduction((int) RulesConstants.ATOM2, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.PLUS, 1, 1);
        alt.AddProduction((int) RulesConstants.ATOM2, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.MINUS, 1, 1);
        alt.AddProduction((int) RulesConstants.ATOM2, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of Atom2 production pattern
        production = new ProductionPattern((int) RulesConstants.ATOM2,
                                           "Atom2");
        // Literal alternative, where the Atom node wraps one token.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.ATOM, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        // Parenthesized form: LP at child 0, the inner Expression at child 1 and RP at child 2.
        // The inner Expression restarts the precedence chain from the top.
        alt.AddToken((int) RulesConstants.LP, 1, 1);
        alt.AddProduction((int) RulesConstants.EXPRESSION, 1, 1);
        alt.AddToken((int) RulesConstants.RP, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        // A name, member path, indexer or call.
        alt.AddProduction((int) RulesConstants.IDENTIFIER_OR_FUNCTION, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of Atom production pattern
        production = new ProductionPattern((int) RulesConstants.ATOM,
                                           "Atom");
        // Each alternative is one literal token: numbers, strings, bracketed digit groups,
        // booleans or the typed nulls.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.ICON, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.RCON, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.CCON, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.CCONWITHAT, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.DCON, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.TRUE, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.FALSE, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.NULLINTEGER, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.NULLREAL, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.NULLBOOLEAN, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.NULLDATE, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.NULLSTRING, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of IdentifierOrFunction production pattern
        production = new ProductionPattern((int) RulesConstants.IDENTIFIER_OR_FUNCTION,
                                           "IdentifierOrFunction");
        // An Identifier with an optional ArgumentList. "f" yields one child and "f(x)" two, which
        // is how RuleTreeBuilder tells a call from a plain name.
        alt = new ProductionPatternAlternative();
        alt.AddProduction((int) RulesConstants.IDENTIFIER, 1, 1);
        alt.AddProduction((int) RulesConstants.ARGUMENT_LIST, 0, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of Identifier production pattern
        production = new ProductionPattern((int) RulesConstants.IDENTIFIER,
                                           "Identifier");
        // A first TERMINALIDENTIFIER followed by any number of RestIdentifier steps; "a.b[0].c"
        // has three.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.TERMINALIDENTIFIER, 1, 1);
        alt.AddProduction((int) RulesConstants.REST_IDENTIFIER, 0, -1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of RestIdentifier production pattern
        production = new ProductionPattern((int) RulesConstants.REST_IDENTIFIER,
                                           "RestIdentifier");
        // Member step: DOT at child 0 and the member name at child 1.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.DOT, 1, 1);
        alt.AddToken((int) RulesConstants.TERMINALIDENTIFIER, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        // Indexer step: the whole IndexerArgument is child 0, which RuleTreeBuilder checks to tell
        // it apart from a dot.
        alt.AddProduction((int) RulesConstants.INDEXER_ARGUMENT, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of ArgumentList production pattern
        production = new ProductionPattern((int) RulesConstants.ARGUMENT_LIST,
                                           "ArgumentList");
        // Non-empty list: LP, a first Expression, zero or more RestArguments, then RP. Both
        // alternatives open with LP, so the parser must look at the following token to choose
        // between them.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.LP, 1, 1);
        alt.AddProduction((int) RulesConstants.EXPRESSION, 1, 1);
        alt.AddProduction((int) RulesConstants.REST_ARGUMENTS, 0, -1);
        alt.AddToken((int) RulesConstants.RP, 1, 1);
        production.AddAlternative(alt);
        // The empty list "()" has just two children, which BuildArguments returns as an empty
        // AeArguments.
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.LP, 1, 1);
        alt.AddToken((int) RulesConstants.RP, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of RestArguments production pattern
        production = new ProductionPattern((int) RulesConstants.REST_ARGUMENTS,
                                           "RestArguments");
        alt = new ProductionPatternAlternative();
        // Each further argument is a COMMA at child 0 and its Expression at child 1.
        alt.AddToken((int) RulesConstants.COMMA, 1, 1);
        alt.AddProduction((int) RulesConstants.EXPRESSION, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of IndexerArgument production pattern
        production = new ProductionPattern((int) RulesConstants.INDEXER_ARGUMENT,
                                           "IndexerArgument");
        alt = new ProductionPatternAlternative();
        // Square brackets around one Expression, which sits at child 1.
        alt.AddToken((int) RulesConstants.LSB, 1, 1);
        alt.AddProduction((int) RulesConstants.EXPRESSION, 1, 1);
        alt.AddToken((int) RulesConstants.RSB, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);

        // Creation of Subproduction1 production pattern
        production = new ProductionPattern((int) SynteticPatterns.SUBPRODUCTION_1,
                                           "Subproduction1");
        // A synthetic production gets no node of its own in the parse tree: Grammatica adds its
        // children to the parent, so IN or NOTIN appears directly under RestCondition.
        production.Synthetic = true;
        alt = new ProductionPatternAlternative();
        // One alternative per keyword; only these two can introduce an argument list after a Term.
        alt.AddToken((int) RulesConstants.IN, 1, 1);
        production.AddAlternative(alt);
        alt = new ProductionPatternAlternative();
        alt.AddToken((int) RulesConstants.NOTIN, 1, 1);
        production.AddAlternative(alt);
        AddPattern(production);
    }
}
}
