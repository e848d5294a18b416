/*
 * Provides static helpers shared by the set editing pages. Test builds a program with fixed effect
 * values, a speed taken from the set size and two neighbouring colors from a five-color rotation,
 * then targets it at one set and sends it. TestUI runs Test only after the user confirms an alert.
 * The rotation index is a static field, so every caller continues the same color sequence.
 * CheckLights asks SetHelper for a warning and prompts the user only when one comes back.
 */
namespace JaldaLin
{
    public static class SetCommon
    {
        static int _testColorIndex;
        /// <summary>
        /// Rotation used by Test; each call takes two neighbouring entries and advances the index
        /// by one.
        /// </summary>
        readonly static TrueColor[] _testColors = { TrueColorFactory.RED, TrueColorFactory.GREEN, TrueColorFactory.BLUE, TrueColorFactory.MAGENTA, TrueColorFactory.CYAN };

        public static async Task TestUI(ITarget target)
        {
            if (!await SelmerelNavigation.Current.CreateAlert()
                .SetTitle(Localization.Current.targets_edit_flow_set_auto_finished_headline)
                .SetMessage(Localization.Current.targets_edit_flow_set_auto_finished_msg)
                .DisplayConfirmation())
            {
                return;
            }

            Test(target);
        }

        public static void Test(ITarget target)
        {
            IProgram program = ProgramEntity.Create();
            program.SetDefaultValues();

            program.EffectId = 8; // random
            program.Effect = 8; // random
            program.Fade = 0; // none

            // Speed is the set size times 100, with sizes below 1 raised to 1; a size of 0 gives
            // 100 and a size of 4 gives 400.
            int speed = target.SetSize;
            if (speed < 1)
            {
                speed = 1;
            }
            program.Speed16bit = speed * 100;

            // With the index at 4, c1 is 4 (CYAN) and c2 wraps to 0 (RED); the stored index then
            // becomes 0, so the next test starts with RED and GREEN.
            int c1 = _testColorIndex % _testColors.Length;
            program.SetColor(_testColors[c1], 0);

            int c2 = (c1 + 1) % _testColors.Length;
            program.SetColor(_testColors[c2], 1);

            program.AddTarget(target);
            CoreService.Current.SendProgram(program);
            _testColorIndex = c2;
        }

        public static string FormatFlowSetLightsInPositionString(int size, int position)
        {
            return $"{Localization.Current.target_light_count_in_position} {position} {Localization.Current.targets_of} {size}";
        }

        public static async Task<bool> CheckLights(IEnumerable<ILight> lights)
        {
            string message = SetHelper.CheckLights(lights);
            // An empty or null message means there is no warning, so the lights are accepted
            // without asking.
            if (string.IsNullOrEmpty(message))
            {
                return true;
            }

            return await SelmerelNavigation.Current.DisplayConfirmationAlert(message);
        }
    }
}
