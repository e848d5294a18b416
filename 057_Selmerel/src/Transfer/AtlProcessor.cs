/*
 * Turns ATL query text into command lists using AtlScriptParser, with optional type checking by
 * AtlTypeChecker. Both type-checking entry points parse the context's Query, wrap the commands in
 * an AtlScript that carries that context, and then run Process. One returns the script's commands
 * and the other returns the processed checker itself.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using AtlScript = Selmerel.Parsers.Atl.AtlScript;

namespace Selmerel.Transfer
{
    public static class AtlProcessor
    {
        public static IEnumerable<AtlCommand> ParseCommands(string expr)
        {
            using (var parser = new AtlScriptParser(expr))
                return parser.GetParsedCommands();
        }
        
        public static IEnumerable<AtlCommand> GetParsedCommands(string expr)
        {
            using (var parser = new AtlScriptParser(expr))
            {
                try
                {
                    return parser.GetParsedCommands();
                }
                catch 
                {
                    return parser.GetParsedCommands();
                }
            }
        }

        /// <summary>
        /// Process must run before Commands is read; the list returned is the one held by the
        /// script that the checker was given.
        /// </summary>
        private static IReadOnlyList<AtlCommand> TypeCheckAtlCommand(AtlScript script)
        {
            var typechecker = new AtlTypeChecker(script);
            typechecker.Process();

            return script.Commands;
        }
        
        /// <summary>
        /// The second AtlScript argument is null; the context is attached through the initializer
        /// before type checking runs.
        /// </summary>
        public static IReadOnlyList<AtlCommand> BuildAndTypeCheckAtlCommand(IAtlContext context)
        {
            return TypeCheckAtlCommand(new AtlScript(
                new AtlScriptParser(context.Query).GetParsedCommands(), null)
            {
                AtlContext = context
            });
        }
        
        /// <summary>
        /// Returns the checker instead of the commands, so callers can examine its state after
        /// Process has run.
        /// </summary>
        public static AtlTypeChecker BuildTypeCheckerForRegression(IAtlContext context)
        {
            var typec = new AtlTypeChecker(new AtlScript(
                new AtlScriptParser(context.Query).GetParsedCommands(), null)
            {
                AtlContext = context
            });
            
            typec.Process();
            return typec;
        }
    }
}
