/*
 * Pairs a Product with the type, version and downgrade flag copied from a FirmwareSource. Value is
 * not copied from the source and must be set separately.
 */
namespace JaldaLin {
	public class ProductFirmware {
		public readonly Product Product;
		public readonly FirmwareType Type;
		public readonly FirmwareVersion Version;
		public readonly bool IsDowngrade;

		public string Value { get; set; }

		public ProductFirmware(Product product, FirmwareSource source) {
			Product = product;
			Type = source.Type;
			Version = source.Version;
			IsDowngrade = source.IsDowngrade;
		}

		public string DebugDescription() {
			return $"Type:{Type}, Product:{Product}, Version:{Version}, IsDowngrade:{IsDowngrade}";
		}
	}
}
