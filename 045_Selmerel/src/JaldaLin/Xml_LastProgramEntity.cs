namespace JaldaLin
{
    /// <summary>
    /// LastProgramEntity as stored in a backup: the XML names are those of LastProgramEntity's own XmlAttribute marks; all of them are Program's.
    /// </summary>
    public class Xml_LastProgramEntity : LastProgramEntity
    {
        public static Xml_LastProgramEntity From(IProgram from)
        {
            return XmlEntityCopy.Copy<Program, Xml_LastProgramEntity>((Program)from, new Xml_LastProgramEntity());
        }

        public LastProgramEntity To()
        {
            return XmlEntityCopy.Copy<LastProgramEntity, LastProgramEntity>(this, new LastProgramEntity());
        }
    }
}
