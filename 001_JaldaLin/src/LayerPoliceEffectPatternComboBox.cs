/*
 * A combo box that lists the police-light patterns of a layer, each mapped to its numbered display
 * label, with None shown as dashes.
 */
using System.Collections.Generic;

namespace JaldaLin;

public class LayerPoliceEffectPatternComboBox : TextComboBox<LayerPoliceEffectPattern> {
	public LayerPoliceEffectPatternComboBox() {

		// AutomationId gives UI automation a fixed handle on this control.
		AutomationId = "layer_police_effect_pattern";
		// Entries are listed in pattern order and the label numbers jump from 17 to 21, so labels
		// 18 to 20 do not appear. The number in each label matches the suffix of its enum name,
		// and a new pattern has to keep that agreement.
		Data= new Dictionary<LayerPoliceEffectPattern, string>{
			{LayerPoliceEffectPattern.None,"- - -" },
			{LayerPoliceEffectPattern.QuintRLRL_1,"1: Quint RL-RL" },
			{LayerPoliceEffectPattern.QuintRLLR_2,"2: Quint RL-LR" },
			{LayerPoliceEffectPattern.P1P1_3,"3: P1-P1" },
			{LayerPoliceEffectPattern.P1P2_4,"4: P1-P2" },
			{LayerPoliceEffectPattern.SingleRLRL_5,"5: Single RL-RL" },
			{LayerPoliceEffectPattern.SingleRLLR_6,"6: Single RL-LR" },
			{LayerPoliceEffectPattern.SingleP1P1_7,"7: Single P1-P1" },
			{LayerPoliceEffectPattern.SingleP1P2_8,"8: Single P1-P2" },
			{LayerPoliceEffectPattern.DoubleRLRL_9,"9: Double RL-RL" },
			{LayerPoliceEffectPattern.DoubleRLLR_10,"10: Double RL-LR" },
			{LayerPoliceEffectPattern.DoubleP1P1_11,"11: Double P1-P1" },
			{LayerPoliceEffectPattern.DoubleP1P2_12,"12: Double P1-P2" },
			{LayerPoliceEffectPattern.QuadRLRL_13,"13: Quad RL-RL" },
			{LayerPoliceEffectPattern.QuadRLLR_14,"14: Quad RL-LR" },
			{LayerPoliceEffectPattern.QuadP1P1_15,"15: Quad P1-P1" },
			{LayerPoliceEffectPattern.QuadP1P2_16,"16: Quad P1-P2" },
			{LayerPoliceEffectPattern.CycleAll_17,"17: Cycle All" },
			{LayerPoliceEffectPattern.EU1_21,"21: EU 1 Flash" },
			{LayerPoliceEffectPattern.EU2_22,"22: EU 2 Flashes" },
			{LayerPoliceEffectPattern.EU3_23,"23: EU 3 Flashes" },
			{LayerPoliceEffectPattern.EU4_24,"24: EU 4 Flashes" },
			{LayerPoliceEffectPattern.EU1Unsync_25,"25: EU 1 Flash Alternating" },
			{LayerPoliceEffectPattern.EU2Unsync_26,"26: EU 2 Flashes Alternating" },
			{LayerPoliceEffectPattern.EU3Unsync_27,"27: EU 3 Flashes Alternating" },
			{LayerPoliceEffectPattern.EU4Unsync_28,"28: EU 4 Flashes Alternating" }
		};
	}
}
