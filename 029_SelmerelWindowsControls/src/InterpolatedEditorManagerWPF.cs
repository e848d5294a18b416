/*
 * Editor manager for interpolated text. It lexes with InterpolatedLexer, highlights with the
 * interpolated literal highlighter, and on compile verifies the text against TopMeta through
 * PromptVerifier. Each reported range is shifted by its message's position, and all shifted errors
 * are thrown together as one LangException. Highlighting is reapplied after every compile, whether
 * or not errors were thrown.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public class InterpolatedEditorManagerWPF : LanguageEditorManagerWPF
    {
        private NetInterpreter _Interpreter;

        public NetInterpreter Interpreter
        {
            get => _Interpreter;
            set
            {
                _Interpreter = value;
                // Any assignment reruns Initialize. A null interpreter installs no intellisense
                // helper.
                Initialize();
            }
        }

        public bool IsParentOnly { get; set; }
        public bool IsInterpolated { get; set; }

        public IMetaObject TopMeta { get; set; }

        public InterpolatedEditorManagerWPF(SyntaxEditor editor) : base(editor)
        {
        }
        
        protected override LexerBase CreateLexer(string text)
        {
            return new InterpolatedLexer(new StringReader(text));
        }
        
        public override void Initialize()
        {
            base.Initialize();
            
            if (Interpreter is null)
                return;
            LanguageIntellisenseHelper = new InterpolatedIntellisenseHelper(Interpreter, IsParentOnly);
        }
        
        protected override SyntaxHighlightingHelperWPF GetSyntaxHighlighter() =>
            new InterpolatedLiteralHighlightingHelperWPF(this);

        protected override void OnCompile()
        {
            try
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    var errors = new List<LangMessageInfo>();
                    var messages = PromptVerifier.Verify(Text, 
                        TopMeta, 
                        Interpreter, 
                        itemData: null);

                    // Items that are null, or that carry no LangMessageInfo, are skipped and
                    // produce no error.
                    foreach (var errorInfo in messages)
                    {
                        var errorMsgInfo = errorInfo?.LangMessageInfo;

                        if (errorMsgInfo is null)
                        {
                            continue;
                        }

                        var oldRange = errorMsgInfo.TextRange;

                        errorMsgInfo = new LangMessageInfo(new EditorTextRange
                                        {
                                            StartLine = oldRange.StartLine + errorInfo.Position.Line,
                                            EndLine = oldRange.EndLine + errorInfo.Position.Line,
                                            StartColumn = oldRange.StartColumn + errorInfo.Position.Column,
                                            EndColumn = oldRange.EndColumn + errorInfo.Position.Column,
                                            StartOffset = oldRange.StartOffset + errorInfo.Position.Offset,
                                            EndOffset = oldRange.EndOffset + errorInfo.Position.Offset,
                                        },
                                        errorInfo.ErrorMessage)
                                        {
                                            Severity = errorMsgInfo.Severity,
                                        };

                        errors.Add(errorMsgInfo);
                    }
                    
                    // Nothing is thrown when no message produced an error, so clean text compiles
                    // silently.
                    if (errors.Count > 0)
                    {
                        throw new LangException(errors.ToArray());
                    }
                }
            }
            finally
            {
                // This runs even while the exception propagates, so highlighting is refreshed on
                // failed compiles too.
                ApplySyntaxHighlighting();
            }
        }
    }
}
