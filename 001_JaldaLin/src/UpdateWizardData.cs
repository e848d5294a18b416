/*
 * Plain holder pairing a product with an update type and version.
 */
namespace JaldaLin
{
	public class UpdateWizardData
	{
		public UpdateType Type { get; set ; }
		public ProductInfo Info { get; set; }
		public FirmwareVersion VersionToInstall { get; set; }
	}
}
