/*
 * One pair of a foreign key: PrimaryColumn names a column of the parent table and ForeignColumn a
 * column of the child table, as ForeignKey.IsValid checks.
 */
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Core;

[Serializable]
public class ForeignKeyColumn
{
    [XmlAttribute]
    public string ForeignColumn;

    [XmlAttribute]
    public string PrimaryColumn;

    public ForeignKeyColumn()
    {
    }

    public ForeignKeyColumn(string primaryColumn, string foreignColumn)
    {
        // This constructor rejects null, empty or whitespace names; the parameterless one leaves
        // both fields null.
        if (string.IsNullOrWhiteSpace(primaryColumn))
        {
            throw new ArgumentException(Localizable.Messages.primaryColumnCannotBeNull.Text);
        }
        if (string.IsNullOrWhiteSpace(foreignColumn))
        {
            throw new ArgumentException(Localizable.Messages.ForeignColumnCannotBeNull.Text);
        }
        this.PrimaryColumn = primaryColumn;
        this.ForeignColumn = foreignColumn;
    }

    internal bool IsdDifferent(ForeignKeyColumn other)
    {
        // Compares both names ordinally and case-sensitively.
        return this.PrimaryColumn != other.PrimaryColumn || this.ForeignColumn != other.ForeignColumn;
    }
}
