/*
 * A plain data holder for one effect, with all fields public and mutable. The constructor sets
 * five fields to zero or false, the values they would have by default anyway, and leaves Name
 * null.
 */
namespace JaldaLin
{
    public class Effect
    {
        public int EffectId;

        public string Name;

        public bool ChaserEnabled;

        public int ChaserConfig;

        public int Value;

        public int BPMRange;

        public int DefaultStrobe;

        public int ColorsCount;

        public int StrobePermission;

        public bool HasBackground;

        public bool StrobeOverride;

        public int SpeedMode;

        public Effect()
        {
            DefaultStrobe = 0;
            StrobeOverride = false;
            SpeedMode = 0;
            ChaserConfig = 0;
            BPMRange = 0;
        }
    }
}
