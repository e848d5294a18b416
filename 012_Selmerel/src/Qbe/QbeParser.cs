/*
 * Builds the grammar that turns query-by-example text into a parse tree, using the Grammatica
 * recursive descent runtime. Both constructors register the same productions through
 * CreatePatterns once the base constructor has run. The base parser obtains its tokens from the
 * QbeTokenizer returned by NewTokenizer, so the token ids used here must match the ones that
 * tokenizer emits. QbeTreeBuilder walks the tree that Parse returns and relies on the child
 * positions these productions fix.
 */
using System.IO;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Qbe
{
    public class QbeParser : RecursiveDescentParser
    {
        public QbeParser(TextReader input)
            : base(input)
        {
            CreatePatterns();
        }
        
        public QbeParser(TextReader input, QbeAnalyzer analyzer)
            : base(input, analyzer)
        {
            CreatePatterns();
        }

        /// <summary>
        /// Overridden so the base parser reads tokens from QbeTokenizer; both classes share the
        /// QbeConstants ids.
        /// </summary>
        protected override Tokenizer NewTokenizer(TextReader input) 
        {
            return new QbeTokenizer(input);
        }
    
        private void CreatePatterns() 
        {
            ProductionPattern production;
            ProductionPatternAlternative alt;
        
            // Start rule: one Expression followed by exactly one SEMICOLON. QbeTreeBuilder appends
            // the semicolon when the user leaves it out, so input without it still parses.
            production = new ProductionPattern((int) QbeConstants.QBE_EXPRESSION,
                                               "QbeExpression");
            alt = new ProductionPatternAlternative();
            alt.AddProduction((int) QbeConstants.EXPRESSION, 1, 1);
            alt.AddToken((int) QbeConstants.SEMICOLON, 1, 1);
            production.AddAlternative(alt);
            AddPattern(production);
        
            // Expression is either a comparison operator followed by one Term, as in ">=5;", or a
            // List. The builder tells the two apart by checking whether child 0 is a COMPARISON
            // token.
            production = new ProductionPattern((int) QbeConstants.EXPRESSION,
                                               "Expression");
            alt = new ProductionPatternAlternative();
            alt.AddToken((int) QbeConstants.COMPARISON, 1, 1);
            alt.AddProduction((int) QbeConstants.TERM, 1, 1);
            production.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
            alt.AddProduction((int) QbeConstants.LIST, 1, 1);
            production.AddAlternative(alt);
            AddPattern(production);
        
            // A List is one Term followed by zero or more RestList nodes, with a maximum of -1
            // leaving the count unbounded. So "1,2,3;" gives a List whose children are Term,
            // RestList and RestList.
            production = new ProductionPattern((int) QbeConstants.LIST, "List");
            alt = new ProductionPatternAlternative();
            alt.AddProduction((int) QbeConstants.TERM, 1, 1);
            alt.AddProduction((int) QbeConstants.REST_LIST, 0, -1);
            production.AddAlternative(alt);
            AddPattern(production);
        
            // Each RestList holds the comma at child 0 and its Term at child 1, which is why the
            // builder reads GetChildAt(1).
            production = new ProductionPattern((int) QbeConstants.REST_LIST, "RestList");
            alt = new ProductionPatternAlternative();
            alt.AddToken((int) QbeConstants.COMMA, 1, 1);
            alt.AddProduction((int) QbeConstants.TERM, 1, 1);
            production.AddAlternative(alt);
            AddPattern(production);
        
            // A Term is a lone Atom or two Atoms joined by PLUS, MINUS or BETWEEN. All four
            // alternatives begin with Atom, so the token after the first Atom decides which one
            // applies. The operator token sits at child 1 and the second Atom at child 2.
            production = new ProductionPattern((int) QbeConstants.TERM, "Term");
            alt = new ProductionPatternAlternative();
            alt.AddProduction((int) QbeConstants.ATOM, 1, 1);
            production.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
            alt.AddProduction((int) QbeConstants.ATOM, 1, 1);
            alt.AddToken((int) QbeConstants.PLUS, 1, 1);
            alt.AddProduction((int) QbeConstants.ATOM, 1, 1);
            production.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
            alt.AddProduction((int) QbeConstants.ATOM, 1, 1);
            alt.AddToken((int) QbeConstants.MINUS, 1, 1);
            alt.AddProduction((int) QbeConstants.ATOM, 1, 1);
            production.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
            alt.AddProduction((int) QbeConstants.ATOM, 1, 1);
            alt.AddToken((int) QbeConstants.BETWEEN, 1, 1);
            alt.AddProduction((int) QbeConstants.ATOM, 1, 1);
            production.AddAlternative(alt);
            AddPattern(production);
        
            // An Atom is an AtomBase with an optional leading MINUS or PLUS token. With a sign,
            // the token is child 0 and the AtomBase is child 1.
            production = new ProductionPattern((int) QbeConstants.ATOM, "Atom");
            alt = new ProductionPatternAlternative();
            alt.AddProduction((int) QbeConstants.ATOM_BASE, 1, 1);
            production.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
            alt.AddToken((int) QbeConstants.MINUS, 1, 1);
            alt.AddProduction((int) QbeConstants.ATOM_BASE, 1, 1);
            production.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
            alt.AddToken((int) QbeConstants.PLUS, 1, 1);
            alt.AddProduction((int) QbeConstants.ATOM_BASE, 1, 1);
            production.AddAlternative(alt);
            AddPattern(production);
        
            // An AtomBase is a single TEE, LITERAL or NULL token, so every leaf value in the tree
            // is one of these three token kinds.
            production = new ProductionPattern((int) QbeConstants.ATOM_BASE, "AtomBase");
            alt = new ProductionPatternAlternative();
            alt.AddToken((int) QbeConstants.TEE, 1, 1);
            production.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
            alt.AddToken((int) QbeConstants.LITERAL, 1, 1);
            production.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
            alt.AddToken((int) QbeConstants.NULL, 1, 1);
            production.AddAlternative(alt);
            AddPattern(production);
        }
    }
}
