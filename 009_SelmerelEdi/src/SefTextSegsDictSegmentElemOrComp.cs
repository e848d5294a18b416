/*
 * Text kinds for an element or composite, numbered explicitly 0 to 5 and then 7, with no member
 * for 6. Reserved, at 0, carries no Description, so it has no display label.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
    public enum SefTextSegsDictSegmentElemOrComp
    {
        Reserved = 0,

        [Description("Semantic note for element or Composite")]
        SemanticNoteForElemOrComposite = 1,

        [Description("Comment for element or Composite")]
        CommentForElemOrComposite = 2,

        [Description("Level 1 note for element or Composite")]
        Level1NoteForElemOrComposite = 3,

        [Description("Level 2 note for element or Composite")]
        Level2NoteForElemOrComposite = 4,

        [Description("Name for element or Composite")]
        NameForElemOrComposite = 5,

        [Description("Level 3 note on composite element")]
        Level3NoteForElemOrComp = 7
    }
}
