namespace JaldaLin
{
    /// <summary>
    /// LightEntity as stored in a backup: the XML names are those of LightEntity's own XmlAttribute marks.
    /// </summary>
    public class Xml_LightEntity : LightEntity
    {
        public static Xml_LightEntity From(ILight from)
        {
            return XmlEntityCopy.Copy<LightEntity, Xml_LightEntity>((LightEntity)from, new Xml_LightEntity());
        }

        public LightEntity To()
        {
            return XmlEntityCopy.Copy<LightEntity, LightEntity>(this, new LightEntity());
        }
    }
}
