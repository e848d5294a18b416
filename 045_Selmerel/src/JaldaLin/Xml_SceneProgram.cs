namespace JaldaLin
{
    /// <summary>
    /// SceneProgram as stored in a backup: the XML names are those of SceneProgram's own XmlAttribute marks.
    /// </summary>
    public class Xml_SceneProgram : SceneProgram
    {
        public static Xml_SceneProgram From(ISceneProgram from)
        {
            return XmlEntityCopy.Copy<SceneProgram, Xml_SceneProgram>((SceneProgram)from, new Xml_SceneProgram());
        }

        public SceneProgram To()
        {
            return XmlEntityCopy.Copy<SceneProgram, SceneProgram>(this, new SceneProgram());
        }
    }
}
