namespace JaldaLin
{
    /// <summary>
    /// ProgramEntity as stored in a backup: the XML names are those of ProgramEntity's own XmlAttribute marks; all of them are Program's.
    /// </summary>
    public class Xml_ProgramEntity : ProgramEntity
    {
        public static Xml_ProgramEntity From(IProgram from)
        {
            return XmlEntityCopy.Copy<Program, Xml_ProgramEntity>((Program)from, new Xml_ProgramEntity());
        }

        public ProgramEntity To()
        {
            return XmlEntityCopy.Copy<ProgramEntity, ProgramEntity>(this, new ProgramEntity());
        }
    }
}
