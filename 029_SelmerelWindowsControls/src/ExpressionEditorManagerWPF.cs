/*
 * Editor manager for rules-engine expressions. Setting Interpreter reinitializes the manager and
 * installs expression intellisense unless the editor is in interpolated mode. Each compile
 * type-checks the text as either an interpolated string or an expression tree and records the
 * resulting .NET type.
 */
using System;
using System.IO;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    internal class ExpressionEditorManagerWPF : LanguageEditorManagerWPF
    {
        private NetInterpreter _Interpreter;
        
        public ExpressionEditorManagerWPF(SyntaxEditor syntaxEditor) : base(syntaxEditor)
        {
        }

        public bool IsInterpolated { get; init; }
        public bool IsParentOnly { get; set; }

        public NetInterpreter Interpreter
        {
            get => _Interpreter;
            // Every assignment, including null, reruns Initialize. IsParentOnly is read only at
            // that point, so changing it later does not reach the helper.
            set
            {
                _Interpreter = value;
                Initialize();
            }
        }

        public Type ReturnType { get; set; }


        public override void Initialize()
        {
            base.Initialize();
            if (IsInterpolated)
            {
                return;
            }
            LanguageIntellisenseHelper = new AeLanguageIntellisenseHelper(Interpreter, IsParentOnly);
        }
        
        protected override void OnCompile()
        {
            // It is cleared first, so empty text or a type check that throws leaves ReturnType
            // null.
            ReturnType = null;
            
            if (!string.IsNullOrEmpty(Text))
            {
                var types = IsInterpolated
                    ? Interpreter.BuildAndTypeCheckInterpolated(Text)
                    : Interpreter.BuildAndTypeCheckExpressionTree(Text);
                
                ReturnType = types.NetType;
            }
        }

        protected override LexerBase CreateLexer(string text)
        {
            return new Lexer(new StringReader(text));
        }
    }
}
