/*
 * Records the registration of a dockable window as a module load event, carrying the window key,
 * menu text, control type name and optional start and end times. Both public constructors copy the
 * same three values and mark the event as raised on the client. GetEventDataItems appends those
 * values and the elapsed time after the base items.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Selmerel.Events;

namespace Selmerel.IDE
{
    public class DockableWindowAddedEvent : InternalModuleLoadEvent, ITimedEvent
    {
        /// <summary>
        /// For reflection. Do not use directly.
        /// </summary>
        [Obsolete("Only for reflection. Do not use.", true)]
        public DockableWindowAddedEvent()
        {
        }

        public DockableWindowAddedEvent(string loadedFrom, string key, string menuItemText, Type controlType)
            : base(key, loadedFrom)
        {
            Key = key;
            MenuItemText = menuItemText;
            // FullName can be null for some types, so the short name is used instead.
            ControlType = controlType.FullName ?? controlType.Name;

            EventSource = Selmerel.Events.EventSource.Client;
        }

        public DockableWindowAddedEvent(DockableWindowProperties properties, string loadedFrom)
            : base(properties.Key, loadedFrom)
        {
            Key = properties.Key;
            MenuItemText = properties.MenuItemText;
            ControlType = properties.ControlType.FullName ?? properties.ControlType.Name;

            EventSource = Selmerel.Events.EventSource.Client;
        }

        public string Key { get; init; }
        public string MenuItemText { get; init; }
        public string ControlType { get; init; }

        public DateTime? Started { get; init; }
        public DateTime? Ended { get; init; }
        /// <summary>
        /// Null unless both times are set; an Ended 250 ms after Started gives 00:00:00.2500000.
        /// </summary>
        public TimeSpan? Elapsed => Ended - Started;

        public override IEnumerable<(string Name, string Value)> GetEventDataItems() =>
            base.GetEventDataItems().Concat(new (string Name, string Value)[]
            {
                Item(Key),
                Item(MenuItemText),
                Item(ControlType),
                Item(Elapsed?.ToString())
            });
    }
}
