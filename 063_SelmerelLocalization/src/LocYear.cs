namespace Selmerel.Localization
{
    /// <summary>
    /// Month names, one field per month, read by reflection in declaration order.
    /// </summary>
    public class LocYear
    {
        public LocMonth January = new() { Name = "January", ShortName = "Jan" };
        public LocMonth February = new() { Name = "February", ShortName = "Feb" };
        public LocMonth March = new() { Name = "March", ShortName = "Mar" };
        public LocMonth April = new() { Name = "April", ShortName = "Apr" };
        public LocMonth May = new() { Name = "May", ShortName = "May" };
        public LocMonth June = new() { Name = "June", ShortName = "Jun" };
        public LocMonth July = new() { Name = "July", ShortName = "Jul" };
        public LocMonth August = new() { Name = "August", ShortName = "Aug" };
        public LocMonth September = new() { Name = "September", ShortName = "Sep" };
        public LocMonth October = new() { Name = "October", ShortName = "Oct" };
        public LocMonth November = new() { Name = "November", ShortName = "Nov" };
        public LocMonth December = new() { Name = "December", ShortName = "Dec" };
    }
}
