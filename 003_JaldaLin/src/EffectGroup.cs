/*
 * Groups Effect objects under a group id and name, keyed by each effect's EffectId, so adding or
 * looking up by id touches a single entry.
 */
using System.Collections.Generic;

namespace JaldaLin
{
    public class EffectGroup
    {
        public const string STATIC = "Static";
        public const string FADE = "Fade";
        public const string SPIRAL = "Spiral";
        public const string RUNNER = "Runner";
        public const string FIRE = "Fire";
        public const string LAYERED_EFFECTS = "Layered Effects";
        public const string RAINBOW = "Rainbow";
        public const string RANDOM_FADE = "Random fade";
        public const string RANDOM_MOVER = "Random mover";
        public const string RANDOM_MOVER_WITH_BG = "Random mover with background";

        public int EffectId;

        public string Name;

        private readonly Dictionary<int, Effect> _effects;

        public EffectGroup(int effectId, string name)
        {
            EffectId = effectId;
            Name = name;

            _effects = new Dictionary<int, Effect>();
        }

        public void AddEffect(Effect effect)
        {
            // Indexer assignment replaces an effect with the same EffectId instead of throwing as
            // Dictionary.Add would. A null effect throws NullReferenceException.
            _effects[effect.EffectId] = effect;
        }

        public Effect GetEffect(int effectId)
        {
            // Returns null for a missing id instead of letting the dictionary throw
            // KeyNotFoundException.
            if (!Contains(effectId))
                return null;
            return _effects[effectId];
        }

        public IEnumerable<Effect> Effects
        {
            // A live view of the dictionary values, not a copy. Dictionary does not guarantee
            // enumeration order, and adding an effect while enumerating throws.
            get { return _effects.Values; }
        }

        public bool Contains(int effectId)
        {
            return _effects.ContainsKey(effectId);
        }
    }
}
