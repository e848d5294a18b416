/*
 * Shows compile and parse errors in the editor as span indicators on one layer keyed "Syntax
 * error", which is created on first use. SetError clears that layer and marks at most one range,
 * using the syntax or compiler indicator style. ClearError removes the layer from the document.
 * GetErrorTooltip returns the message stored in the Tag of an indicator on that layer under the
 * pointer.
 */
using System.Linq;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class LangErrorHelper : EditorHelper
    {
        public LangErrorHelper(LanguageEditorManager manager) : base(manager)
        {
        }

        private EditPosition GetStartPosition(EditorTextRange range)
        {
            return new EditPosition(range.StartLine, range.StartColumn);
        }

        private int GetStartOffset(EditorTextRange range)
        {
            return this.editor.SelectedView.PositionToOffset(this.GetStartPosition(range));
        }

        private EditPosition GetEndPosition(EditorTextRange range)
        {
            return new EditPosition(range.EndLine, range.EndColumn);
        }

        private int GetEndOffset(EditorTextRange range)
        {
            return this.editor.SelectedView.PositionToOffset(this.GetEndPosition(range));
        }

        public SyntaxError CreateError(EditorTextRange range, string message)
        {
            // Offsets are taken straight from the range, and its line and column values are not
            // used here.
            int startOffset = range.StartOffset;
            int endOffset = range.EndOffset;
            return new SyntaxError(new TextRange(startOffset, endOffset), message);
        }

        public void SetError(CompileErrorInfo info)
        {
            // Only CompileErrorType.Syntax uses the syntax style; every other compile error uses
            // the compiler style.
            this.SetError(info.TextRange, info.Message, info.ErrorType == CompileErrorType.Syntax);
        }

        public void SetError(LangErrorInfo info)
        {
            // Only errors from the Parse step use the syntax style.
            this.SetError(info.TextRange, info.Message, info.Step == LangProcessingStep.Parse);
        }

        public void ClearError()
        {
            // GetOrCreateLayer never returns null, so a missing layer is added and then removed.
            // The next SetError creates it again.
            var layer = GetOrCreateLayer();
            if (layer != null) editor.Document.SpanIndicatorLayers.Remove(layer);
        }

        public void SetError(EditorTextRange textRange, string message, bool isSyntax)
        {
            SyntaxError error = null;
            if (textRange != null)
            {
                error = this.CreateError(textRange, message);
            }

            // The layer is cleared even when textRange is null, so passing null removes the
            // previous mark.
            SpanIndicatorLayer layer = this.GetOrCreateLayer();

            layer.Clear();
            if (error != null)
            {
                // create the appropriate indicator
                SpanIndicator spanIndicator = null;
                // try to mark the errors, except the zero length ones
                if (!error.TextRange.IsZeroLength)
                {

                    // Both styles store the message in Tag and sit on the same layer, so
                    // GetErrorTooltip finds either kind.
                    if (!isSyntax)
                        spanIndicator = new CompilerErrorSpanIndicator { Tag = message };
                    else
                        spanIndicator = new SyntaxErrorSpanIndicator { Tag = message };
                    layer.Add(spanIndicator, error.TextRange);
                }
            }
        }

        public string GetErrorTooltip(SyntaxEditorHitTestResult hitTestResult)
        {
            // A negative offset means the pointer is not over text, so there is no tooltip.
            if (hitTestResult.Offset < 0)
                return null;

            var textRange = new TextRange(hitTestResult.Token.StartOffset, hitTestResult.Token.EndOffset);
            var indicators = editor.Document.SpanIndicatorLayers.GetIndicatorsForTextRange(textRange, true);
            // This matches indicators on the error layer whose range contains the offset, with
            // both ends inclusive. An indicator spanning 10 to 15 answers for offsets 10 through
            // 15. The first message found is returned, or null if none matches.
            return indicators.Where(indicator => indicator.Layer.Key == "Syntax error" &&
                                       hitTestResult.Offset >= indicator.TextRange.StartOffset &&
                                       hitTestResult.Offset <= indicator.TextRange.EndOffset)
                              .Select(indicator => indicator.Tag as string).FirstOrDefault();
        }

        private SpanIndicatorLayer GetOrCreateLayer()
        {
            // A missing layer is created under the same key the tooltip lookup filters on, and is
            // then added to the document.
            SpanIndicatorLayer layer = editor.Document.SpanIndicatorLayers["Syntax error"];
            if (layer == null)
            {
                layer = new SpanIndicatorLayer("Syntax error", 900);
                editor.Document.SpanIndicatorLayers.Add(layer);
            }

            return layer;
        }
    }
}
