/*
 * Filters and sorts lists of targets by a sort mode plus optional target-type and product-id
 * filters. SortAndFilterTargets first keeps the targets that pass FilterTarget, then orders them
 * by name, by type then name, or by position. A failure in either stage is logged, and that
 * stage's input passes on unchanged. Sorting and TargetType hold the allowed integer codes and map
 * each to an icon file name. ResetFilter restores position sort and empties both lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Newtonsoft.Json;

namespace JaldaLin {

    public class TargetFilter {

        const string TAG = "Data/TargetFilter";
        /// <summary>
        /// True as soon as either list holds any entry, whatever the sort mode.
        /// </summary>
        public bool IsFiltered => Types.Any() || Products.Any();

        public void CloneTo(TargetFilter other) {
            other.ResetFilter();
            other.Sort = Sort;
            // ResetFilter runs first, so the copy holds exactly this filter's entries instead of
            // adding them to the other's.
            other.Types.AddRange(Types);
            other.Products.AddRange(Products);
        }

        public void ResetFilter() {
            Sort = DefaultSortType;
            Types.Clear();
            Products.Clear();
        }

        public List<int> Types { get; } = new List<int>();
        public List<int> Products { get; } = new List<int>();

        public int Sort = DefaultSortType;

        public static class Sorting {
            public const int Name = 6;
            public const int TypeName = 9;
            public const int Position = 10;

            /// <summary>
            /// Any code other than the three constants throws.
            /// </summary>
            public static string GetImageName(int value) {
                switch (value) {
                    case Name: return "icon_sort_alphabet.png";
                    case TypeName: return "icon_sort_model.png";
                    case Position: return "icon_sort_position.png";
                    default: throw new Exception(string.Format("Unknown sort value:{0}", value));
                }
            }
        }

        public static class TargetType {
            public const int SyncSet = 1;
            public const int FlowSet = 5;
            public const int IndividualLights = 0;

            public static string GetImageName(int value) {
                switch (value) {
                    case SyncSet: return "icon_target_syncset.png";
                    case FlowSet: return "icon_target_flowset.png";
                    case IndividualLights: return "icon_target_individual.png";
                    default: throw new Exception(string.Format("Unknown target type value:{0}", value));
                }
            }
        }

        const int DefaultSortType = TargetFilter.Sorting.Position;

        public IEnumerable<ITarget> SortAndFilterTargets(IEnumerable<ITarget> targets) {
            try {
                // ToList forces the filter to run inside the try, so an exception from
                // FilterTarget is logged here, and targets keeps the unfiltered input.
                targets = targets.Where(t => FilterTarget(t)).ToList();

            } catch (Exception e) {
                Logger.Error(TAG, e, "FilterTargets2");
            }

            try {
                // Only the Name branch of SortTargets builds a list itself. The other orderings
                // are lazy, and this ToList runs them inside the try.
                targets = SortTargets(targets).ToList();
            } catch (Exception e) {
                Logger.Error(TAG, e, $"Sort:{Sort}");
            }
            return targets;
        }


        private IEnumerable<ITarget> SortTargets(IEnumerable<ITarget> targets) {
            // TypeName orders by Type and breaks ties by name with the same comparer used for
            // Name. An unknown Sort breaks into the debugger and returns the input order.
            switch (Sort) {
                case Sorting.Name:
                    targets = targets.OrderBy(t => t.Name, new NaturalStringComparer2()).ToList();
                    break;
                case Sorting.TypeName:
                    targets = targets.OrderBy(t => t.Type).ThenBy(t => t.Name, new NaturalStringComparer2());
                    break;
                case Sorting.Position:
                    targets = targets.OrderBy(t => t.Position);
                    break;
                default:
                    Debugger.Break();
                    break;
            }
            return targets;
        }

        /// <summary>
        /// Temp targets always pass. Placeholders are hidden whenever any filter is active, and
        /// with no filters everything passes. Otherwise a target passes if it matches any listed
        /// type or any listed product id.
        /// </summary>
        private bool FilterTarget(ITarget target) {
            if (target.Type == TargetTypes.Temp) {
                //pro dynamicky synchronizovane sloty nerestrictujeme
                return true;
            }

            if (IsFiltered && target.Type == TargetTypes.Placeholder) {
                //pokial je filtrovane nezobrazujeme sloty
                return false;
            }
            if (((Types.Any() || Products.Any()) == false)) {
                return true;
            }

            var result = false;
            var b = false;

            foreach (var type in Types) {
                // A target with a product id but no light uuid skips all type checks and can pass
                // only through the product list.
                if (target.ProdId > 0 && target.LightUuid == 0) {
                    break;
                }
                switch (type) {

                    case TargetFilter.TargetType.SyncSet:
                        // Since && binds tighter than ||, SyncSet matches sets larger than one or
                        // any target with a light uuid. A Set with SetSize 1 and LightUuid 0 fails
                        // SyncSet but matches both FlowSet and IndividualLights.
                        b = target.Type == TargetTypes.Set && target.SetSize > 1 || target.LightUuid != 0L;
                        break;
                    case TargetType.FlowSet:
                        b = target.Type == TargetTypes.Set && target.SetSize == 1;

                        break;
                    case TargetFilter.TargetType.IndividualLights:
                        b = target.Type == TargetTypes.Set && target.LightUuid == 0;
                        break;
                    default:
                        Debugger.Break();
                        break;
                }
                if (b) {
                    result = true;
                    break;
                }
            }

            // Product ids are checked even after a type matched; the result stays true once set.
            foreach (var productId in Products) {
                b = target.ProdId == productId;
                if (b) {
                    result = true;
                    break;
                }
            }

            return result;
        }


    }
}
