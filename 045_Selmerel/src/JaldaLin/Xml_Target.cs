namespace JaldaLin
{
    /// <summary>
    /// Target as stored in a backup: the XML names are those of Target's own XmlAttribute marks.
    /// </summary>
    public class Xml_Target : Target
    {
        public static Xml_Target From(ITarget from)
        {
            return XmlEntityCopy.Copy<Target, Xml_Target>((Target)from, new Xml_Target());
        }

        public Target To()
        {
            return XmlEntityCopy.Copy<Target, Target>(this, new Target());
        }
    }
}
