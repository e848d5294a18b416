namespace Selmerel.Localization
{
    public class LocCalendar
    {
        public LocWeek Week = new();
        public LocYear Year = new();
    }
}
