namespace JaldaLin
{
    /// <summary>
    /// TargetMap as stored in a backup: the XML names are those of TargetMap's own XmlAttribute marks.
    /// </summary>
    public class Xml_TargetMap : TargetMap
    {
        public static Xml_TargetMap From(TargetMap from)
        {
            return XmlEntityCopy.Copy<TargetMap, Xml_TargetMap>(from, new Xml_TargetMap());
        }

        public TargetMap To()
        {
            return XmlEntityCopy.Copy<TargetMap, TargetMap>(this, new TargetMap());
        }
    }
}
