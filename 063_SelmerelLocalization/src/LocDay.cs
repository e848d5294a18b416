namespace Selmerel.Localization
{
    public class LocDay
    {
        public string Name;
        public string ShortName;
    }
}
