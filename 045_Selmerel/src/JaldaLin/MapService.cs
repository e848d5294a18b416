/*
 * Keeps the saved target maps in memory as a lazily created singleton and mirrors them to a JSON
 * file with Newtonsoft.Json. Initialize loads the file into Maps, which stays null until then, so
 * it must run before any other member touches Maps. Each change (adding, deleting, validating)
 * edits the list and then rewrites the whole file through Save. Changing the selection raises
 * SelectedMapChangedHandler.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JaldaLin.Logging;
using Newtonsoft.Json;

namespace JaldaLin
{
    /// <summary>
    /// Pairs a program with its scene targets.
    /// </summary>
    public class NewProgram
    {
        public IProgram Program;
        public IEnumerable<SceneTarget> SceneTargets;
    }

    public class MapService
    {
        private static MapService _instance;
        public static MapService Instance => _instance ?? (_instance = new MapService());

        private string MapsFilePath => SelmerelFileTools.TargetsMapsFile;
        public List<TargetMap> Maps { get; private set; }
        public TargetMap SelectedMap { get; private set; }

        public void SelectMap(TargetMap map)
        {
            SelectedMap = map;
            SelectedMapChangedHandler?.Invoke();
        }

        public event System.Action SelectedMapChangedHandler;

        public void Initialize()
        {
            Maps = Load();
        }

        public void ValidateMaps()
        {
            foreach (TargetMap map in Maps)
            {
                ValidateMap(map);
            }

            Save();
        }

        /// <summary>
        /// Drops items whose TargetId matches no target known to DataService, then removes
        /// duplicate module entries. Removal happens in a second loop because changing map.Items
        /// inside the foreach over it would throw.
        /// </summary>
        private void ValidateMap(TargetMap map)
        {
            List<TargetMapItem> items = new List<TargetMapItem>();

            foreach (TargetMapItem item in map.Items)
            {
                ITarget target = DataService.Instance.FindTarget(t => t.UniqueId == item.TargetId);

                if (target == null)
                {
                    items.Add(item);
                }
            }

            foreach (TargetMapItem item in items)
            {
                map.Items.Remove(item);
            }

            // Distinct keeps the first occurrence of each module in order, so Target, Target
            // becomes Target.
            map.Modules = map.Modules.Distinct().ToList();
        }

        public TargetMap AddMap(string name, TargetMapBackground background)
        {
            TargetMap newMap = new TargetMap
            {
                Name = name,
                Background = background,
                Modules = new List<TargetMapModuleType> { TargetMapModuleType.Target },
                Items = new List<TargetMapItem>()
            };

            Maps.Add(newMap);
            Save();

            return newMap;
        }

        public void DeleteAllMaps()
        {
            Maps = new List<TargetMap>();
            Save();
        }

        public void DeleteSelectedMap()
        {
            Maps.Remove(SelectedMap);

            // Clearing the selection also raises the change event. If SelectedMap was already
            // null, Remove finds nothing and the list is unchanged.
            SelectMap(null);
            Save();
        }

        private List<TargetMap> Load()
        {
            try
            {
                string json = File.ReadAllText(MapsFilePath);

                // A file holding the JSON literal null yields null here rather than an empty list.
                return JsonConvert.DeserializeObject<List<TargetMap>>(json);
            }
            catch (System.Exception)
            {
                // A file that exists but can't be read is set aside, so the next Save does not
                // overwrite the stored maps.
                if (File.Exists(MapsFilePath))
                    File.Move(MapsFilePath, MapsFilePath + "." + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak");
                return new List<TargetMap>();
            }
        }

        public void Save(List<TargetMap> maps = null)
        {
            string json = JsonConvert.SerializeObject(maps ?? Maps);
            File.WriteAllText(MapsFilePath, json);
        }
    }
}
