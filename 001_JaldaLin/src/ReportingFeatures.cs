/*
 * Logging switches, one bool per category, shown with these titles in the logging popup.
 * AppFeatures adds further categories at runtime by name.
 */
namespace JaldaLin
{
    public class ReportingFeatures : Features
    {
        [FeatureAttribute("Light change name")]
        public bool LightChangeName { get; set; }

        [FeatureAttribute("Downloads")]
        public bool Downloads { get; set; }

        [FeatureAttribute("BT Host (Bridge) Update")]
        public bool BridgeUpdate { get; set; }

        [FeatureAttribute("App lifecycle")]
        public bool App { get; set; }

        [FeatureAttribute("File Transfer")]
        public bool FileTransfer { get; set; }

        [FeatureAttribute("Remote Control")]
        public bool RemoteControl { get; set; }

        [FeatureAttribute("CRMX")]
        public bool Crmx { get; set; }

        [FeatureAttribute("Acks")]
        public bool Acks { get; set; }

        [FeatureAttribute("Layers")]
        public bool Layers { get; set; }
    }
}
