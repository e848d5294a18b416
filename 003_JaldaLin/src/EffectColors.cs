/*
 * Takes a snapshot of four colors and a chaser value from an IProgram, either as read or with the
 * chaser value rebuilt through ChaserConfig. It can also compare a snapshot back against a
 * program.
 */
namespace JaldaLin
{
    public class EffectColors
    {
        public TrueColor Color0 { get; set; }

        public TrueColor Color1 { get; set; }

        public TrueColor Color2 { get; set; }

        public TrueColor Color3 { get; set; }

        public int RandomChaserConfig { get; set; }

        /// <summary>
        /// Private, so new instances come only from the copy constructor or the two static
        /// factories.
        /// </summary>
        private EffectColors()
        {
        }

        /// <summary>
        /// Copies the five property values; a null argument throws NullReferenceException on the
        /// first read.
        /// </summary>
        public EffectColors(EffectColors colors)
        {
            Color0 = colors.Color0;
            Color1 = colors.Color1;
            Color2 = colors.Color2;
            Color3 = colors.Color3;
            RandomChaserConfig = colors.RandomChaserConfig;
        }

        public static EffectColors FromProgram(IProgram program)
        {
            return new EffectColors
            {
                Color0 = program.GetColor(0),
                Color1 = program.GetColor(1),
                Color2 = program.GetColor(2),
                Color3 = program.GetColor(3),
                RandomChaserConfig = program.RandomChaserConfig
            };
        }

        public static EffectColors FromProgramEditor(IProgram program)
        {
            // Unlike FromProgram, which dereferences its argument at once, this returns null for a
            // null program.
            if (program == null)
                return null;
            // The stored chaser value comes from ChaserConfig after SetTimelineParams(0), not from
            // the program's RandomChaserConfig directly. So EqualToProgramColors on such an
            // instance compares the rebuilt value with the program's own.
            var chaserConfig = new ChaserConfig(program.RandomChaserConfig);
            chaserConfig.SetTimelineParams(0);
            return new EffectColors
            {
                Color0 = program.GetColor(0),
                Color1 = program.GetColor(1),
                Color2 = program.GetColor(2),
                Color3 = program.GetColor(3),
                RandomChaserConfig = chaserConfig.GetDec()
            };
        }

        public bool EqualToProgramColors(IProgram program)
        {
            return Color0 == program.GetColor(0) && Color1 == program.GetColor(1) &&
                   Color2 == program.GetColor(2) && Color3 == program.GetColor(3) &&
                   RandomChaserConfig == program.RandomChaserConfig;
        }
    }
}
