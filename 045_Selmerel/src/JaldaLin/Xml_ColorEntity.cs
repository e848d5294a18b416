namespace JaldaLin
{
    /// <summary>
    /// ColorEntity as stored in a backup: the XML names are those of ColorEntity's own XmlAttribute marks.
    /// </summary>
    public class Xml_ColorEntity : ColorEntity
    {
        public static Xml_ColorEntity From(IColor from)
        {
            return XmlEntityCopy.Copy<ColorEntity, Xml_ColorEntity>((ColorEntity)from, new Xml_ColorEntity());
        }

        public ColorEntity To()
        {
            return XmlEntityCopy.Copy<ColorEntity, ColorEntity>(this, new ColorEntity());
        }
    }
}
