/*
 * Specialises the expression editor manager: after the base initialisation it installs an
 * AeLanguageIntellisenseHelper. On compile it parses the text, runs MongoDbTypeChecker over the
 * expression and records the expression's .NET type as ReturnType.
 */
using Selmerel.Core;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.NoSql;
using Selmerel.Parsers.Aql;

namespace Selmerel.WindowsControls
{
	class MongoEditorManagerWPF : ExpressionEditorManagerWPF
    {
        public MongoEditorManagerWPF(SyntaxEditor syntaxEditor)
            : base(syntaxEditor)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            LanguageIntellisenseHelper = new AeLanguageIntellisenseHelper(Interpreter, IsParentOnly);
        }

        protected override void OnCompile()
        {
            // Empty text leaves ReturnType null; parse or type-check exceptions propagate to
            // Compile, which handles LangException.
            ReturnType = null;

            if (!string.IsNullOrEmpty(Text))
            {
                var mongoTypeChecker = new MongoDbTypeChecker(Interpreter);
                var aeExpression = LangProcessor.ParseExpression(Text);
                mongoTypeChecker.Process(aeExpression);

                ReturnType = aeExpression.NetType;
            }
        }
    }
}
