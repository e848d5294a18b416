/*
 * Builds a fixed catalogue of DMX models and returns it keyed by id, optionally limited to models
 * with talkback. Each model takes alternating code/name labels, which it joins into one Code and
 * one Name string. Pixel counts and feature flags are set per model in object initializers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin {
	public class DmxModel {
		public int Id { get; }
		public string Name { get; }
		public string Code { get; }

		/// <summary>
		/// Counts not set in an initializer stay at the int default of 0. For example, model 010
		/// has PixelCountQuarter and PixelCountHalf equal to 0.
		/// </summary>
		public int PixelCountAll { get; set; }
		public int PixelCountQuarter { get; set; }
		public int PixelCountHalf { get; set; }

		public bool HasTalkback { get; set; }
		public bool HasXLR { get; set; }
		public bool HasFan { get; set; }

		public DmxModel(int id, string[] labels) {
			Id = id;

			// Labels alternate code then name: even indices become codes and odd indices become
			// names. An odd-length array leaves the last code without a name.
			var codes = labels.Where((x, i) => i % 2 == 0);
			var names = labels.Where((x, i) => i % 2 != 0);

			Code = Join(codes);
			Name = Join(names);
		}

		static string Join(IEnumerable<string> parts) {
			// Up to five parts are joined with " / " and more than five with "/". Model 007 has
			// eight codes, giving "AX10/AX9/AX7/AX5/AX3/NYX/PB15/QuikSpot", and its empty name
			// label yields "…NYX Bulb//QuikSpot".
			return string.Join(parts.Count() > 5 ? "/" : " / ", parts);
		}
	}

	public static class DmxModelRepository {
		/// <summary>
		/// With talkback true, only models whose HasTalkback is set are kept; with false, every
		/// model is returned. ToDictionary throws on a duplicate id, so ids in GetModels must stay
		/// distinct.
		/// </summary>
		public static Dictionary<int, DmxModel> GetModelData(bool talkback) {
			return
				GetModels()
				.FindAll(m => m.HasTalkback || !talkback)
				.ToDictionary(v => v.Id, v => v);
		}

		/// <summary>
		/// Each call builds new DmxModel instances, so a caller changing the settable properties
		/// does not affect later calls.
		/// </summary>
		static List<DmxModel> GetModels() {
			var result = new List<DmxModel>();

			result.Add(new DmxModel(700, new [] { "Leo Fresnel", "Leo Fresnel", "Pluto Fresnel", "Pluto Fresnel" }) { PixelCountAll = 1, HasTalkback = true, HasXLR = true, HasFan = true });


			// Leading zeros are plain decimal in C#, so 007 is 7 and 010 is 10, not octal.
			result.Add(new DmxModel(007, new [] { "AX10", "SpotMax", "AX9", "PowerPAR", "AX7", "SpotLite", "AX5", "AX5", 
				                          "AX3", "Lightdrop", "NYX", "NYX Bulb", "PB15", "", "QuikSpot", "QuikSpot" }) { PixelCountAll = 1, HasTalkback = true, HasXLR = true });

			// The hex literals are 4, 8 and 16.
			result.Add(new DmxModel(008, new [] { "AX1", "Wireless Pixel Tube", "FP1", "Titan Tube", "AX2-100", "AX2-100 Pixelbar" }) {
				PixelCountQuarter = 0x04, PixelCountHalf = 0x08, PixelCountAll = 0x10, HasTalkback = true, HasXLR = true });

			result.Add(new DmxModel(010, new [] { ProductName.AL3_S, "Mini Lightdrop" }) { PixelCountAll = 1});

			result.Add(new DmxModel(011, new [] { ProductName.AL3_M,  "Lightdrop2" }) { PixelCountQuarter = 3, PixelCountAll = 6 });

			result.Add(new DmxModel(012, new [] { ProductName.AL7_XL_XXL, "Wireless Water-Resistant Spotlight" }) { PixelCountAll = 1, HasXLR = true });

			result.Add(new DmxModel(013, new [] { ProductName.AL1, "Wireless Pixel Tube" }) { PixelCountQuarter = 4, PixelCountAll = 16 });

			result.Add(new DmxModel(014, new [] { ProductName.AL6_S, "Wireless Wallwasher Small" }) { PixelCountAll = 6, HasXLR = true });

			result.Add(new DmxModel(015, new [] { ProductName.AL6_M, "Wireless Wallwasher Medium" }) { PixelCountQuarter = 3, PixelCountAll = 12, HasXLR = true });

			result.Add(new DmxModel(016, new [] { ProductName.AL6_L,  "Wireless Wallwasher Large" }) { PixelCountQuarter = 6, PixelCountAll = 24, HasXLR = true });

			result.Add(new DmxModel(017, new [] { ProductName.AL7_L, "Wireless Spotlight" }) { PixelCountQuarter = 3, PixelCountAll = 12 });

			result.Add(new DmxModel(018, new [] { ProductName.FLIGHT, "" }) { PixelCountQuarter = 2, PixelCountAll = 16 });

			result.Add(new DmxModel(019, new [] { "HELIOS", "Helios Tube", "AX2-50", "AX2-50 Pixelbar" }) { PixelCountQuarter = 2, PixelCountHalf = 4, PixelCountAll = 8, HasTalkback = true, HasXLR = true });

			result.Add(new DmxModel(020, new [] { ProductName.HYPERION, "Hyperion Tube" }) { PixelCountQuarter = 8, PixelCountHalf = 16, PixelCountAll = 32, HasTalkback = true, HasXLR = true });

			result.Add(new DmxModel(021, new [] { ProductName.HYDRA, "Hydra" }) { PixelCountQuarter = 2, PixelCountHalf = 3, PixelCountAll = 6, HasTalkback = true, HasXLR = true });

			return result;
		}
	}
}
