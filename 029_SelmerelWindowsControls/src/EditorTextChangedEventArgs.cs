/*
 * Carries one editor text change to the language helpers. It holds the full text, the text up to
 * the caret and the caret position, the kind of change and its typed or changed text, the editor
 * type, and the intellisense sessions that are open so that responses can close them.
 */
using System;
using System.Collections.Generic;
using Selmerel.Parsers.Atl;
using QuaneniaSoftware.Text;

namespace Selmerel.WindowsControls
{
    public class EditorTextChangedEventArgs : EventArgs
    {
        public static readonly TextChangeInfo Empty = new();
        
        public TextChangeInfo TextChangeInfo { get; set; }
        public string SnapshotText { get; set; }
        public string CaretOffsetText { get; set; }
        public int CaretOffset { get; set; }
        public ChangedTypes ChangeType { get; set; }
        public IEnumerable<ITextChangeOperation> Operations { get; }
        public string ChangeText { get; set; }
        
        public LanguageEditorTypes LanguageEditorTypes { get; set; }
        
        public IEnumerable<SessionType> OpenedSessionTypes { get; set; }
    }
}
