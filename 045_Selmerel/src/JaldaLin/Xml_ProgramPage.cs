namespace JaldaLin
{
    /// <summary>
    /// ProgramPage as stored in a backup: the XML names are those of ProgramPage's own XmlAttribute marks.
    /// </summary>
    public class Xml_ProgramPage : ProgramPage
    {
        public static Xml_ProgramPage From(ITileGridPage from)
        {
            return XmlEntityCopy.Copy<ProgramPage, Xml_ProgramPage>((ProgramPage)from, new Xml_ProgramPage());
        }

        public ProgramPage To()
        {
            return XmlEntityCopy.Copy<ProgramPage, ProgramPage>(this, new ProgramPage());
        }
    }
}
