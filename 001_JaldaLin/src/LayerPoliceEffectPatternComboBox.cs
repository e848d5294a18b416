using System.Collections.Generic;

namespace JaldaLin;

public class LayerPoliceEffectPatternComboBox : TextComboBox<LayerPoliceEffectPattern> {
	public LayerPoliceEffectPatternComboBox() {

		AutomationId = "layer_police_effect_pattern";
		// The numbered labels skip 18 to 20; each entry's text is tied to its enum value, not to
		// its position in the list.
		Data= new Dictionary<LayerPoliceEffectPattern, string>{
			{LayerPoliceEffectPattern.None,"- - -" },
			{LayerPoliceEffectPattern.Quint_RlRl,"1: Quint RL-RL" },
			{LayerPoliceEffectPattern.Quint_RlLr,"2: Quint RL-LR" },
			{LayerPoliceEffectPattern.Quint_P1P1,"3: P1-P1" },
			{LayerPoliceEffectPattern.Quint_P1P2,"4: P1-P2" },
			{LayerPoliceEffectPattern.Single_RlRl,"5: Single RL-RL" },
			{LayerPoliceEffectPattern.Single_RlLr,"6: Single RL-LR" },
			{LayerPoliceEffectPattern.Single_P1P1,"7: Single P1-P1" },
			{LayerPoliceEffectPattern.Single_P1P2,"8: Single P1-P2" },
			{LayerPoliceEffectPattern.Double_RlRl,"9: Double RL-RL" },
			{LayerPoliceEffectPattern.Double_RlLr,"10: Double RL-LR" },
			{LayerPoliceEffectPattern.Double_P1P1,"11: Double P1-P1" },
			{LayerPoliceEffectPattern.Double_P1P2,"12: Double P1-P2" },
			{LayerPoliceEffectPattern.Quad_RlRl,"13: Quad RL-RL" },
			{LayerPoliceEffectPattern.Quad_RlLr,"14: Quad RL-LR" },
			{LayerPoliceEffectPattern.Quad_P1P1,"15: Quad P1-P1" },
			{LayerPoliceEffectPattern.Quad_P1P2,"16: Quad P1-P2" },
			{LayerPoliceEffectPattern.Cycle_All,"17: Cycle All" },
			{LayerPoliceEffectPattern.EU1Flash,"21: EU 1 Flash" },
			{LayerPoliceEffectPattern.EU2Flashes,"22: EU 2 Flashes" },
			{LayerPoliceEffectPattern.EU3Flashes,"23: EU 3 Flashes" },
			{LayerPoliceEffectPattern.EU4Flashes,"24: EU 4 Flashes" },
			{LayerPoliceEffectPattern.EU1FlashAlt,"25: EU 1 Flash Alternating" },
			{LayerPoliceEffectPattern.EU2FlashesAlt,"26: EU 2 Flashes Alternating" },
			{LayerPoliceEffectPattern.EU3FlashesAlt,"27: EU 3 Flashes Alternating" },
			{LayerPoliceEffectPattern.EU4FlashesAlt,"28: EU 4 Flashes Alternating" }
		};
	}
}
