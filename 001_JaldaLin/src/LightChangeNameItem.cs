/*
 * Describes one planned rename of a light and decides on creation whether it can be applied.
 * Fixture-number renames need firmware at or above 5.10.2 Universal. Unsupported items are
 * disabled and show a firmware-too-old text in place of the name. A factory builds the numbered
 * items for the assistant.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin
{
    public class LightChangeNameItem
    {
        private static readonly FirmwareVersion _supportedVersion = new FirmwareVersion(5, 10, 2, VersionType.Universal);

        public static bool FixtureNumberSupported(ILight light)
        {
            var version = FirmwareVersion.CreateFromVersionNumber(light.FirmwareVersionBuildNumber);
            // CompareTo >= 0 accepts the exact supported version as well as newer ones.
            return version.CompareTo(_supportedVersion) >= 0;
        }

        public ILight Light { get; }
        public bool IsFixtureNumber { get; }
        public bool Locked { get; }
        public long MasterPin { get; }
        public bool IsEnabled { get; }
        public string Name { get; }
        public string OldName { get; }

        public LightChangeNameItem(ILight light, string name, bool isFixtureNumber, bool locked, long masterPin)
        {
            Light = light;
            Name = name;
            IsFixtureNumber = isFixtureNumber;
            Locked = locked;
            MasterPin = masterPin;

            // Plain renames are always enabled; only fixture-number items depend on firmware.
            IsEnabled = !IsFixtureNumber || FixtureNumberSupported(light);
            Name = IsEnabled ? name : Localization.Current.todo_firmware_too_old;
            // OldName is captured once here, so it does not follow later changes to the light's
            // name.
            OldName = Light.Name;
        }

        public override string ToString()
        {
            return $"light.Name:{Light.Name}, Light.NameIsLocked:{Light.NameIsLocked}, Name:{Name}, MasterPin:{MasterPin}, " +
                $"Locked:{Locked}, IsFixtureNumber:{IsFixtureNumber}, OldName:{OldName}, IsEnabled:{IsEnabled}";
        }

        public static IEnumerable<LightChangeNameItem> CreateFixtureNumberAssistantItems(IEnumerable<ILight> lights, int start, int increment)
        {
            var items = new List<LightChangeNameItem>();

            int value = start;
            foreach (var light in lights)
            {
                string name = $"{value}";
                var item = new LightChangeNameItem(light, name, true, true, 0);
                items.Add(item);
                // The counter advances for every light, including disabled ones, so with start 100
                // and increment 10 the third light gets 120 even if the second is too old.
                value += increment;
            }

            return items;
        }

    }
}
