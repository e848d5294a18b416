/*
 * Holds the light list criteria, a sort mode and three lists of filter values, and applies them to
 * a sequence of lights. SortAndFilterLights first keeps the lights that FilterLight accepts and
 * then orders them with SortLights; every sort mode ends with a natural name ordering as
 * tie-break. The nested constant classes define the integer codes stored in Sort and Other and map
 * each code to an icon file name. CloneTo and ResetFilter copy or restore the criteria, and a null
 * filter passes the lights through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public class LightFilter
    {
        private const int DefaultSortType = SortTypes.ProductType;

        public class SortTypes
        {
            public const int ProductType = 1;
            public const int DBM = 2;
            public const int CRMX = 3;
            public const int DMX = 4;
            public const int Battery = 5;
            public const int Alphabet = 6;
            public const int Alarm = 7;
            public const int InputSelect = 8;
            public const int Sets = 9;
            public const int Runtime = 10;
            public const int LedTemperature = 11;
            public const int FirwmareVersion = 12;

            /// <summary>
            /// Each known code maps to one icon and any other value throws, so a new sort code also
            /// needs a case here.
            /// </summary>
            public static string GetImageName(int value)
            {
                switch (value)
                {
                    case ProductType: return "icon_sort_model.png";
                    case DBM:
                        return "icon_sort_signal.png";
                    case CRMX: return "icon_sort_signalcrmx.png";
                    case DMX: return "icon_sort_dmx.png";
                    case Battery: return "icon_sort_battery.png";
                    case Alphabet: return "icon_sort_alphabet.png";
                    case Alarm: return "icon_sort_bell.png";
                    case InputSelect: return "icon_source_sort_input.png";
                    case Sets: return "icon_sort_sets.png";
                    case Runtime: return "icon_sort_runtime.png";
                    case LedTemperature: return "icon_sort_led_temperature.png";
                    case FirwmareVersion: return "icon_sort_fw.png";
                    default: throw new Exception(string.Format("Unknown sort type value:{0}", value));
                }
            }
        }

        public class OtherTypes
        {
            public const int InputDetecting = 1;
            public const int APPControled = 2;
            public const int CRMXControled = 3;
            public const int ActiveAlarm = 4;

            /// <summary>
            /// As in SortTypes, an unknown code throws instead of returning a default icon.
            /// </summary>
            public static string GetImageName(int value)
            {
                switch (value)
                {
                    case InputDetecting: return "icon_input_detecting.png";
                    case APPControled: return "icon_input_app.png";
                    case CRMXControled: return "icon_input_crmx.png";
                    case ActiveAlarm: return "icon_alarm_active.png";
                    default:
                        throw new Exception(string.Format("Unknown other type value:{0}", value));
                }
            }
        }

        public List<int> Products { get; } = new List<int>();

        public List<int> Targets { get; } = new List<int>();
        public List<int> Other { get; } = new List<int>();

        /// <summary>
        /// Holds one of the SortTypes codes. An unknown code leaves the lights in filtered order,
        /// because SortLights falls to its default case.
        /// </summary>
        public int Sort = DefaultSortType;

        //helpers
        public bool IsFiltered { get { return Products.Any() || Other.Any() || Targets.Any(); } }

        /// <summary>
        /// The target is cleared before the lists are appended, so it ends up as an exact copy of
        /// this filter rather than a merge of the two.
        /// </summary>
        public void CloneTo(LightFilter other)
        {
            other.ResetFilter();

            other.Sort = Sort;
            other.Products.AddRange(Products);
            other.Targets.AddRange(Targets);
            other.Other.AddRange(Other);
        }

        public void ResetFilter()
        {
            this.Sort = DefaultSortType;
            this.Products.Clear();
            this.Targets.Clear();
            this.Other.Clear();
        }

		/// <summary>
		/// ToList inside each try forces the lazy query to run there, so an exception from
		/// filtering or sorting is caught. lights is reassigned only after ToList succeeds. A
		/// failing filter therefore returns the unfiltered input, and a failing sort returns the
		/// filtered list in its prior order.
		/// </summary>
		public static IEnumerable<ILight> SortAndFilterLights(LightFilter filter, IEnumerable<ILight> lights)
		{
			if (filter == null)
			{
				return lights;
			}

			try
			{
				lights = lights.Where(l => FilterLight(filter, l)).ToList();
			}
			catch (Exception)
			{
				System.Diagnostics.Debugger.Break();
			}

			try
			{
				lights = SortLights(filter, lights).ToList();
			}
			catch (Exception)
			{
				System.Diagnostics.Debugger.Break();
			}

			return lights;
		}

        /// <summary>
        /// Each mode sets a primary key and orders equal keys by name with NaturalStringComparer2.
        /// For example, Battery puts lights with IsOnAC false first, since false orders before
        /// true, then the lowest BatteryLevel first.
        /// </summary>
        private static IEnumerable<ILight> SortLights(LightFilter filter, IEnumerable<ILight> lights)
        {
            switch (filter.Sort)
            {
                case SortTypes.ProductType:
                    lights = lights.OrderBy(l => l.ProdId).ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.DBM:
                    // The strongest RSSI comes first.
                    lights = lights.OrderByDescending(l => l.Rssi).ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.CRMX:
                    lights = lights.OrderBy(l => l.CrmxSignalLevel).ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.DMX:
                    lights = lights.OrderBy(l => l.DmxAddress).ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.Battery:
                    lights = lights.OrderBy(l => l.IsOnAC).ThenBy(l => l.BatteryLevel).ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.Alphabet:
                    lights = lights.OrderBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.Alarm:
                    // Ordering by !Alarm puts lights with an alarm first, since false sorts before
                    // true.
                    lights = lights.OrderBy(l => !l.Alarm).ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.InputSelect:
                    lights = lights.OrderBy(l => DmxInputSelect.FromInputSelectRaw(l.InputSelectRaw).InputSelect).ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.Sets:
                    lights = lights
                        .OrderBy(l => l, new LightSetComparer())
                        .ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.Runtime:
                    lights = lights.OrderBy(l => l.Runtime).ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.LedTemperature:
                    lights = lights.OrderByDescending(l => TemperatureIndicator.TemperatureOverheat(l.LedTemperature, l.ProdId))
                        .ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                case SortTypes.FirwmareVersion:
                    // The highest build number comes first.
                    lights = lights.OrderByDescending(l => l.FirmwareVersionBuildNumber)
                        .ThenBy(l => l.Name, new NaturalStringComparer2());
                    break;
                default:
                    System.Diagnostics.Debugger.Break();
                    break;
            }

            return lights;
        }

        /// <summary>
        /// Orders lights that belong to at least one set by their set-name string and places lights
        /// with no set name after all others. Lights with equal names fall back to the sum of their
        /// SetAddr values.
        /// </summary>
        private class LightSetComparer : IComparer<ILight>
        {
            readonly NaturalStringComparer2 _natural;

            public LightSetComparer()
            {
                _natural = new NaturalStringComparer2();
            }

            public int Compare(ILight x, ILight y)
            {
                // Set names are looked up on every comparison, not once per light.
                string xname = DataService.Instance.GetSetNamesString(x);
                string yname = DataService.Instance.GetSetNamesString(y);

                bool xfree = string.IsNullOrEmpty(xname);
                bool yfree = string.IsNullOrEmpty(yname);

                int ret = 0;

                if (xfree && yfree)
                {
                    ret = 0;
                }
                else if (xfree)
                {
                    // A free x returns 1 so it sorts after y; when both are free they compare
                    // equal and the name tie-break decides.
                    ret = 1;
                }
                else if (yfree)
                {
                    ret = -1;
                }
                else
                {
                    ret = _natural.Compare(xname, yname);
                    if (ret == 0)
                    {
                        // Lights with the same set names are ordered by the total of their set
                        // addresses; e.g. addresses {2,3} (sum 5) come before {7} (sum 7).
                        var xsum = x.SetAddr.Sum();
                        var ysum = y.SetAddr.Sum();
                        ret = xsum.CompareTo(ysum);
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Each non-empty list narrows the result, and a light must pass all of them; an empty list
        /// imposes nothing. Products keeps only lights whose ProdId appears in the list.
        /// </summary>
        private static bool FilterLight(LightFilter filter, ILight light)
        {
            if (filter == null)
            {
                return true;
            }

            bool ret = true;

            if (filter.Products.Any())
            {
                if (!filter.Products.Contains(light.ProdId))
                {
                    ret = false;
                }
            }

            if (filter.Targets.Any())
            {
                // A 0 in Targets means keep only lights with no set, that is lights whose SetAddr
                // entries are all 0, and any other target values are then ignored. Otherwise a
                // light needs at least one SetAddr entry equal to one of the targets.
                if (filter.Targets.Contains(0))
                {
                    if (light.SetAddr.Any(a => a != 0))
                    {
                        ret = false;
                    }
                }
                else
                {
                    var t = false;
                    foreach (var target in filter.Targets)
                    {
                        if (light.SetAddr.Contains(target))
                        {
                            t = true;
                            break;
                        }
                    }

                    if (!t)
                    {
                        ret = false;
                    }
                }
            }

            // Every Other code is a requirement, and a light failing any one of them is dropped.
            // For example, InputDetecting plus ActiveAlarm keeps only armed lights whose input is
            // AUTO.
            if (filter.Other.Any())
            {
                var dmxInputSelect = DmxInputSelect.FromInputSelectRaw(light.InputSelectRaw);

                bool o = false;
                foreach (int other in filter.Other)
                {
                    switch (other)
                    {
                        case OtherTypes.InputDetecting:
                            o = dmxInputSelect.InputSelect != DmxInputSelect.AUTO;
                            break;
                        case OtherTypes.APPControled:
                            // The app code keeps only lights whose input is REMOTE or
                            // SELMEREL_WIRELESS_DMX.
                            o = dmxInputSelect.InputSelect != DmxInputSelect.REMOTE
                                && dmxInputSelect.InputSelect != DmxInputSelect.SELMEREL_WIRELESS_DMX;
                            break;
                        case OtherTypes.CRMXControled:
                            o = dmxInputSelect.InputSelect != DmxInputSelect.CRMX;
                            break;
                        case OtherTypes.ActiveAlarm:
                            o = !light.IsArmed;
                            break;
                        default:
                            System.Diagnostics.Debugger.Break();
                            break;
                    }

                    if (o)
                    {
                        ret = false;
                    }
                }
            }

            return ret;
        }
    }
}
