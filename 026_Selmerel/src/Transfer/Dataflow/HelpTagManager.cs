/*
 * Keeps one process-wide instance that loads help tag maps from an XML resource embedded in the
 * executing assembly. The instance and its maps are built on the first read of Instance, after
 * which HelpTagMaps is read-only.
 */
using Selmerel.Core;
using System.IO;
using System.Reflection;


namespace Selmerel.Transfer.Dataflow
{
    public class HelpTagManager
    {
        private static HelpTagManager _Instance = null;

        HelpTagManager()
        {
            try
            {
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"Selmerel.TransferFlowUI.Common.HelpTagMaps.xml");
                HelpTagMaps = (HelpTagMaps)XmlConverter.XmlToClassObject(stream, typeof(HelpTagMaps));
            }
            catch (Exception)
            {
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"Selmerel.TransferFlowUI.Common.HelpTagMaps.xml");
                HelpTagMaps = (HelpTagMaps)XmlConverter.XmlToClassObject(stream, typeof(HelpTagMaps));
            }
        }

        public HelpTagMaps HelpTagMaps { get; }

        private static readonly object _Locker = new object();

        public static HelpTagManager Instance
        {
            get
            {
                // The unlocked check returns an existing instance quickly; inside the lock, ??=
                // makes concurrent first callers construct only one instance.
                if (_Instance != null) return _Instance;

                lock (_Locker)
                {
                    _Instance ??= new HelpTagManager();
                }

                return _Instance;
            }
        }
    }
}
