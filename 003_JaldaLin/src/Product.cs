/*
 * Describes a product by key, name, firmware regex pattern, pixel counts and capability flags, and
 * owns its firmware collection. ProductComparer treats products as equal by ProdId alone.
 * ProductDefinitionAttribute is a marker with no members.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JaldaLin {
	public class Product {
		public ProductPlatform Platform { get; set; }
		public ProductType Type { get; }
		public string FirmwarePattern { get; }

		public ProductKey Key { get; set; }
		public string Name { get; set; }
		public bool HasTalkback { get; }
		public bool HasXLR { get; set; }

		/// <summary>
		/// Pixel counts default to 1 unless set.
		/// </summary>
		public int PixelCountQuarter { get; set; } = 1;
		public int PixelCountHalf { get; set; } = 1;
		public int PixelCountAll { get; set; } = 1;

		public ProductFirmwareCollection Firmwares { get; }
		public UpdateInstruction Instruction { get; set; }

		public bool Hidden { get; set; }
		//default group
		public int FilterOrder { get; set; } = int.MaxValue;

		public Product(string firmwarePattern, bool hasTalkback = false) : this(ProductType.Light, firmwarePattern, hasTalkback) {}
		
		public Product(ProductType type, string firmwarePattern, bool hasTalkback = false) {
			Platform = ProductPlatform.Other;

			Type = type;
			FirmwarePattern = firmwarePattern;
			HasTalkback = hasTalkback;

			Firmwares = new ProductFirmwareCollection();
		}

		public string GetImportPrefix() {
			// For a pattern starting with "(", returns the first alternative:
			// "(EN|EI1|EI2).US.FR2" gives "EN". A pattern without "(" or without "|" is returned
			// unchanged.
			string pattern = FirmwarePattern;
			if (pattern.StartsWith("(")) {
				//group pattern: Art7, (EN|EI1|EI2).US.FR2
				int index = pattern.IndexOf("|", System.StringComparison.Ordinal);
				if (index > 0)
					pattern = pattern.Substring(1, index - 1);
			}
			return pattern;
		}

		public override string ToString() {
			return $"Id={Key.ProdId}, HwRev={Key.HwRev}, Name={Name}";
		}

		public bool FirmwarePatternMatchPrefix(string prefix) {
			// The match is unanchored, so the pattern may match anywhere in the prefix.
			var match = Regex.Match(prefix, FirmwarePattern);
			return match.Success;
		}
	}


	public class ProductComparer : EqualityComparer<Product> {
		public override bool Equals(Product x, Product y) {
			if (ReferenceEquals(x, y))
				return true;
			if (x == null || y == null)
				return false;
			// HwRev is ignored, so ProductKey(51, 2) and (51, 3) compare equal. GetHashCode hashes
			// the same ProdId to stay consistent with this.
			return x.Key.ProdId == y.Key.ProdId;
		}

		public override int GetHashCode(Product p) {
			return p.Key.ProdId.GetHashCode();
		}
	}

	//marker attribute
	public class ProductDefinitionAttribute : System.Attribute {
	}
}
