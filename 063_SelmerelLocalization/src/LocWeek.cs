namespace Selmerel.Localization
{
    /// <summary>
    /// Day names, one field per day, read by reflection in declaration order.
    /// </summary>
    public class LocWeek
    {
        public LocDay Sunday = new() { Name = "Sunday", ShortName = "Sun" };
        public LocDay Monday = new() { Name = "Monday", ShortName = "Mon" };
        public LocDay Tuesday = new() { Name = "Tuesday", ShortName = "Tue" };
        public LocDay Wednesday = new() { Name = "Wednesday", ShortName = "Wed" };
        public LocDay Thursday = new() { Name = "Thursday", ShortName = "Thu" };
        public LocDay Friday = new() { Name = "Friday", ShortName = "Fri" };
        public LocDay Saturday = new() { Name = "Saturday", ShortName = "Sat" };
    }
}
