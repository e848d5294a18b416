/*
 * Extends the segment context with note number, type and text from record indices 12 to 14.
 */
using System.Xml.Serialization;

namespace Selmerel.Edi;

public class EdiSegmentNoteContext : EdiSegmentContext
{
    public EdiSegmentNoteContext(string[] record) : base(record)
    {
        NoteNumber = record[12];
        NoteType = record[13];
        Note = record[14];
    }

    public string NoteNumber;
    public string NoteType;
    public string Note;
}
