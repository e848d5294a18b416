/*
 * Fixed editor row indices as int constants, usable wherever an int row index is taken, such as
 * IEditor.AddElementControls.
 */
namespace JaldaLin
{
    public static class EditorElementIndex
    {
        public const int ProgramName = 0;
        public const int EffectGroup = 1;
        public const int EffectName = 2;
        public const int Effect = 3;
        public const int EffectEditor = 4;
        public const int Layers = 5;
        /// <summary>
        /// Layers is 5 and AddLayers is 29, so 6 to 28 have no name here.
        /// </summary>
        public const int AddLayers = 29;
        public const int LayersDebugElement = 30;
        public const int LayersSeparatorElement = 31;
        public const int ColorChangerSeparator = 32;
        public const int Emphasis = 33;
        public const int Softness = 34;
        public const int Autobpm = 35;
        public const int MoveSeparator = 36;
        public const int FadeIn = 37;
        public const int FadeInSpeed = 38;
        public const int Speed = 39;
        /// <summary>
        /// 40 and 43 have no name here, and MaxIndex, at 100, lies well past Flash.
        /// </summary>
        public const int CrossfadeIn = 41;
        public const int Strobe = 42;
        public const int Brightness = 44;
        public const int Flash = 45;
        public const int MaxIndex = 100;
    }

   
}
