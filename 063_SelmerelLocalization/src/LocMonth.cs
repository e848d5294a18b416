namespace Selmerel.Localization
{
    public class LocMonth
    {
        public string Name;
        public string ShortName;
    }
}
