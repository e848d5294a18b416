namespace Selmerel.Localization
{
    public static partial class Localizable
    {
        /// <summary>
        /// Parameter group labels. Constants, because attribute arguments name them.
        /// </summary>
        public static class ParameterGroupLocalizable
        {
            public const string SettingsParameters = "Settings Parameters";
        }
    }
}
