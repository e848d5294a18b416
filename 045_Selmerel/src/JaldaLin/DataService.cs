/*
 * Keeps one in-memory cache of lights, programs, last programs, scene programs, favourite colors,
 * targets, program pages and a fixed pool of layers, and mirrors each change into the
 * SelmerelConnection database. Initialize must run first: it opens the database, fills every list
 * and then builds layers, product infos and the target observer configuration, and most members
 * read those lists without checking for null. Mutators usually change the list and the database
 * row together under the static _locker. Light changes are different: they are mostly recorded as
 * Added, Updated or Deleted flags, and LightObserver_ProcessLights later writes or removes the
 * flagged lights and rebuilds the sorted view-model collection. Target writes go through
 * UpdateTargets, which raises TargetsUpdated and, for selection changes, refreshes the
 * TargetsObserver.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace JaldaLin
{
	/// <summary>
	/// Reached through Instance; every list field below stays null until Initialize has run on that
	/// instance.
	/// </summary>
	public class DataService
	{
		/// <summary>
		/// Filled only by InitializeIndexedColors, from the list passed to Initialize.
		/// </summary>
		IReadOnlyList<IndexedColorList> _indexedColors;
		public IReadOnlyList<IndexedColorList> IndexedColors
		{
			get
			{
				// A read before Initialize pauses an attached debugger and still returns null.
				if (_indexedColors == null)
				{
					System.Diagnostics.Debugger.Break();
				}
				return _indexedColors;
			}
		}

		void InitializeIndexedColors(List<IndexedColorList> colors)
		{
			_indexedColors = colors;
		}

		/// <summary>
		/// Source label passed to Logger.Error.
		/// </summary>
		const string TAG = "Data/DataService";

      static DataService _instance;

      /// <summary>
      /// Static lock, so it guards the cache of whichever instance is in use; it is held around
      /// most paired list and database changes.
      /// </summary>
      static readonly object _locker = new object();
      List<ILight> _lights;
      List<IProgram> _programs;
      List<IProgram> _lastPrograms;
      List<IColor> _colors;
      List<ITarget> _targets;
      List<ILayer> _layers;
      List<ISceneProgram> _scenePrograms;
      List<ITileGridPage> _programPages;
      SelmerelConnection _connection;
		public bool TransmitProgramOnEditorAppear;
		/// <summary>
		/// One-slot handoff: SetNewProgram fills it, TakeNewProgram returns it and empties it.
		/// </summary>
		NewProgram _newProgram;
		/// <summary>
		/// A light must report at least firmware 5.8.1 Universal to count as supporting layers in
		/// AreAllLightsSupportLayers.
		/// </summary>
		readonly FirmwareVersion _minLayersVersion = new FirmwareVersion(5, 8, 1, VersionType.Universal);
		/// <summary>
		/// Set when a controller connects and cleared when it disconnects; RefreshProductInfos
		/// shows it at index 0 only in Manual update mode.
		/// </summary>
		ProductInfo _bridgeProductInfo;
		IProgram _editedScene;

  
	   /// <summary>
	   /// Returns the live list, not a copy, so enumerating it while another call adds or removes a
	   /// color makes the List enumerator throw.
	   /// </summary>
	   public IEnumerable<IColor> GetFavoriteColors()
		{
			return _colors;
		}

		/// <summary>
		/// Only the database row is written here; the color object is expected to be the cached
		/// instance, so the in-memory list already holds the new name and data.
		/// </summary>
		public void UpdateFavoriteColor(IColor color, string name, TrueColor trueColor)
		{
			color.Name = name;
			color.ColorData = TrueColorFactory.ToColorData(trueColor);
			lock (_locker)
			{
				Connection.Update(color);
			}
		}

		/// <summary>
		/// The returned color is the same object added to _colors, so later updates or deletes on
		/// it match the cached entry.
		/// </summary>
		public IColor CreateFavoriteColor(string name, TrueColor trueColor)
		{
			var color = new ColorEntity
			{
				Name = name,
				ColorData = TrueColorFactory.ToColorData(trueColor)
			};
			InsertFavoriteColor(color);
			return color;
		}

		/// <summary>
		/// The database delete runs even when the color was not in the list and Remove returned
		/// false.
		/// </summary>
		public void DeleteFavoriteColor(IColor color)
		{
			lock (_locker)
			{
				_colors.Remove(color);
				Connection.Delete(color);
			}
		}

		public void DeleteAllFavoriteColors()
		{
			lock (_locker)
			{
				_colors.Clear();
				Connection.DeleteAll<ColorEntity>();
			}
		}

		public void InsertFavoriteColor(IColor color)
		{
			lock (_locker)
			{
				_colors.Add(color);
				Connection.Insert(color);
			}
		}

		/// <summary>
		/// Created on first read; the new instance is empty until Initialize is called on it.
		/// </summary>
		public static DataService Instance => _instance ?? (_instance = new DataService());

      public SelmerelConnection Connection => _connection;

      /// <summary>
      /// Order matters: tables and filters exist before any list is read, and the layer,
      /// product-info and observer steps at the end read the lists loaded above.
      /// </summary>
      public void Initialize(string path, List<IndexedColorList> indexedColors)
      {
         _connection = SelmerelConnection.Create(path);
         Connection.CreateDatabaseTables();

         LightFilter = new LightFilter();
         TargetFilter = new TargetFilter();
		 
		 // The same entity objects back both _lights and the LightVM wrappers, so flag or field
		 // changes made through the cache are seen by the view models.
		 var lightEntities = Connection.GetAll<LightEntity>();
         _lights = new List<ILight>(lightEntities);
		 foreach (var light in _lights)
		 {
			 // Every loaded light is flagged Added, so the first LightObserver_ProcessLights call
			 // sees new lights and rebuilds the sorted view collection.
			 light.Flags = LightFlags.Added;
		 }
		 var lightVMs = lightEntities.Select(light => new LightVM(light));
		 LightsVmCollection = new LightsVMCollection(lightVMs);

		var programEntities = Connection.GetAll<ProgramEntity>();
         _programs = new List<IProgram>(programEntities);

         var lastProgramEntities = Connection.GetAll<LastProgramEntity>();
         _lastPrograms = new List<IProgram>(lastProgramEntities);

		var colorEntities = Connection.GetAll<ColorEntity>();
		_colors = new List<IColor>(colorEntities);
		// The IsIndex reset is made only in memory; no database update is issued here.
		foreach (var color in _colors)
		{
			if (color.IsIndex != 0)
			{
				System.Diagnostics.Debugger.Break();
				// cleanup for old versions where 'favorite colors' were deleted by mistake and indexes were stored
				// and then these 'favorite colors' were copied to other objects
				color.IsIndex = 0;
			}
		}

		var targetEntities = Connection.GetAll<Target>();
		// Targets are kept ordered by Position from load onwards.
		_targets = new List<ITarget>(targetEntities.OrderBy(t => t.Position));

		var sceneProgramEntities = Connection.GetAll<SceneProgram>();
		_scenePrograms = new List<ISceneProgram>(sceneProgramEntities);

		var programPages = Connection.GetAll<ProgramPage>();
		_programPages = new List<ITileGridPage>(programPages);

         // Stored ColorData is turned into color objects once at load; the reverse,
         // LoadColorToColorData, runs before each insert or update.
         foreach (var program in _programs)
         {
            program.LoadColorDataToColor();
         }
         foreach (var program in _lastPrograms)
         {
            program.LoadColorDataToColor();
         }
         foreach (var program in _scenePrograms)
         {
            program.LoadColorDataToColor();
         }

			// InitializeProductInfos reads _lights through GetLightsWithoutCurrentBridge, so it
			// must come after the lights are loaded.
			InitializeIndexedColors(indexedColors);
			InitializeLayers();
			InitializeProductInfos();

			// Refreshing the observer can also rewrite set targets' Submaster values through
			// UpdateTargets, which needs _targets and the connection ready.
			RefreshTargetObserver();
      }

		#region Editor Page

		/// <summary>
		/// Always a clone built by SetProgramForEditor or a fresh default program, never the cached
		/// program itself.
		/// </summary>
		public IProgram EditorProgram { get; private set; }
		/// <summary>
		/// The original program chosen by the user; only SelectProgram sets it.
		/// </summary>
		public IProgram SelectedProgram { get; private set; }

		/// <summary>
		/// Same as SetProgramForEditor; SelectedProgram is left unchanged.
		/// </summary>
		public void SelectLastProgram(IProgram program)
		{
			SetProgramForEditor(program);
		}

		/// <summary>
		/// Same as SetProgramForEditor; SelectedProgram is left unchanged.
		/// </summary>
		public void SelectSceneFirstProgram(IProgram program)
		{
			SetProgramForEditor(program);
		}

		public void SelectProgram(IProgram program)
		{
			SelectedProgram = program;
			SetProgramForEditor(program);
		}

		/// <summary>
		/// Returns early only when the same non-null program is already being edited; passing null
		/// while EditorProgram is already null still sends ProgramForEditorChanged.
		/// </summary>
		public void SetProgramForEditor(IProgram program)
		{
			if (program == EditorProgram)
			{
            if (program != null)
            {
               return;
            }
         }

			if (program == null)
			{
				EditorProgram = null;
			}
			else
			{
				// Cloning with forEdit set marks the source program's live layers Volatile, and
				// the clone keeps the source Id, so saving it updates the original row.
				var editorProgram = CreateClonedProgram(program, true);

				// copying a target array manually (cannot use CloneTo because copying is not bidirectional)
				if (program.TargetCount > 0)
				{
					// CloneProgramTo has already appended the source targets, so the list is
					// cleared first; otherwise each target would appear twice.
					editorProgram.TargetList?.Clear();
					foreach (var target in program.TargetList)
					{
						editorProgram.AddTarget(target);
					}
				}

				EditorProgram = editorProgram;
			}

			// Sent in both branches, including when the editor program becomes null.
			SelmerelMessaging.Current.Send(new Messages.ProgramForEditorChanged());
		}

		/// <summary>
		/// Only an editor program flagged IsOpenedFromTEM is dropped; any other editor program is
		/// kept.
		/// </summary>
		public void ResetEditorProgramIfNeeded()
      {
         if (EditorProgram == null)
         {
            return;
         }

         if (!EditorProgram.IsOpenedFromTEM)
         {
            return;
         }

         EditorProgram = null;
      }

      /// <summary>
      /// Replaces the editor program with a fresh one holding default values; SelectedProgram is
      /// not touched.
      /// </summary>
      public void CreateDefaultEditorProgram()
      {
         var result = ProgramEntity.Create();
         result.SetDefaultValues();
         EditorProgram = result;
      }
		#endregion

		#region Last Program

		/// <summary>
		/// Uses CloneProgramTo without forEdit, so layer states are unchanged; the copy has no
		/// database Id until InsertLastProgram inserts it.
		/// </summary>
		static IProgram CreateClonedLastProgram(IProgram program)
		{
			var result = new LastProgramEntity();
			CloneProgramTo(program, result);
			return result;
		}

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public IEnumerable<IProgram> GetLastPrograms()
		{
			return _lastPrograms;
		}

		public void DeleteAllLastPrograms()
		{
			lock (_locker)
			{
				_lastPrograms.Clear();
				Connection.DeleteAll<LastProgramEntity>();
			}
		}

		/// <summary>
		/// Only non-deleted targets count, because GetTargets skips IsDeleted ones, so a last
		/// program referenced only by a soft-deleted target is removed too. Example: targets point
		/// at 4 and 7 while last programs 3, 4 and 7 exist, so 3 is deleted. usedLastPrograms is a
		/// lazy query, re-enumerated for each candidate.
		/// </summary>
		void DeleteUnusedLastPrograms()
		{
			var targets = GetTargets();
         var usedLastPrograms = targets.Select(t => t.LastProgram);
         var unusedPrograms = _lastPrograms.FindAll(p => !usedLastPrograms.Contains(p.Id));
         lock (_locker)
         {
            foreach (var program in unusedPrograms)
            {
               _lastPrograms.Remove(program);
               Connection.Delete(program);
            }
         }
      }

		/// <summary>
		/// Target choice falls back in order: the targets argument, then the program's TargetList,
		/// then every live target when the All target is selected, otherwise the selected targets.
		/// Any exception is logged and not rethrown, and steps finished before it stay applied.
		/// </summary>
		public void SaveLastProgram(IProgram program, List<ITarget> targets = null)
		{
			try
			{
				if (program.Flash != 0)
				{
					// Programs with a nonzero Flash value never become a target's last program.
					return; // do not save flash programs
				}
				if (targets == null)
				{
					targets = program.TargetList;
				}
				if (targets == null)
				{
					targets = IsAllTargetSelected()
		                     ? new List<ITarget>(GetTargets())
		                     : GetSelectedTargets().ToList();
				}
				var lastProgram = CreateClonedLastProgram(program);
				// The insert is expected to assign lastProgram.Id; targets are linked by that Id,
				// so a zero Id pauses an attached debugger.
				InsertLastProgram(lastProgram);

				if (lastProgram.Id == 0)
				{
					System.Diagnostics.Debugger.Break();
				}

				foreach (var target in targets)
				{
					if (target != null)
					{
						target.LastProgram = lastProgram.Id;
					}
				}

				// Saving with the LastProgram update type raises TargetsUpdated for these targets.
				UpdateTargets(targets, TargetUpdateType.LastProgram);

				// Runs after the targets point at the new Id, so last programs they referenced
				// before are now unreferenced and get deleted.
				DeleteUnusedLastPrograms();
			}
			catch (Exception ex)
			{
				Logger.Error(TAG, ex.Message, "SaveLastProgram", 100);
			}
		}

		void InsertLastProgram(IProgram program)
		{
			// Serialises the color objects into ColorData first so the stored row matches them.
			program.LoadColorToColorData();
			lock (_locker)
			{
				_lastPrograms.Add(program);
				Connection.Insert(program);
			}
		}

      /// <summary>
      /// Bulk form of InsertLastProgram: each program's colors are serialised before its own
      /// insert.
      /// </summary>
      public void InsertLastPrograms(IEnumerable<IProgram> programs)
      {
         foreach (var program in programs)
         {
            program.LoadColorToColorData();
            _lastPrograms.Add(program);
            Connection.Insert(program);
         }
      }

      public IProgram GetExistingLastProgram(ITarget target)
		{
			if (target.LastProgram <= 0) // regression, when no last program was set to a target
			{
				return null;
			}

			// Returns null when no cached last program has that Id.
			return _lastPrograms.Find(p => p.Id.Equals(target.LastProgram));
		}
      #endregion

      #region Layers

      /// <summary>
      /// Builds the pool of 512 layers with Ids 0 to 511 when the table is empty. GetLayer,
      /// RestoreLayers and GetFirstNotUsedLayerId index _layers by Id, so they rely on
      /// _layers[i].Id equalling i, including when rows are loaded from the database.
      /// </summary>
      void InitializeLayers()
      {
         var layers = Connection.GetAll<Layer>();

         if (layers.Count == 0)
         {
            var maxLayers = 512;
            for (int i = 0; i < maxLayers; i++)
            {
               var l = new Layer
               {
                  Id = i,
                  State = LayerState.Free,
               };
               l.Reset();
               layers.Add(l);
               Connection.Insert(l);
            }
         }

         _layers = new List<ILayer>(layers);
         foreach (var layer in layers)
         {
            layer.LoadColorDataToColor();
         }
      }

      public IEnumerable<ILayer> GetLayers()
      {
         return _layers;
      }

      /// <summary>
      /// Indexes by position; an id outside 0 to 511 throws ArgumentOutOfRangeException.
      /// </summary>
      public ILayer GetLayer(int id)
      {
         return _layers[id];
      }

      /// <summary>
      /// FindAll builds a new list on each call.
      /// </summary>
      public IEnumerable<ILayer> GetNotFreeLayers()
      {
         return _layers.FindAll(l => l.State != LayerState.Free);
      }

      /// <summary>
      /// A layer must be both in use (not Free) and listed in program.Layers to be returned.
      /// </summary>
      public IEnumerable<ILayer> GetProgramLayers(IProgram program)
      {
         return _layers.FindAll(l => l.State != LayerState.Free && program.Layers.Contains(l.Id));
      }

      /// <summary>
      /// Only the Id is taken from the program; the layer keeps its state until FreeNotUsedLayers
      /// finds that no program, last program or scene program references it.
      /// </summary>
      public void RemoveProgramLayer(IProgram program, ILayer layer)
      {
         program.Layers.Remove(layer.Id);
      }

      /// <summary>
      /// A program holds at most 8 layers. Returns null at that cap or when all 512 layers are in
      /// use. Example: layers [3, 9] with layer 0 free becomes [3, 9, 0], and layer 0 is marked
      /// Added, reset and saved.
      /// </summary>
      public ILayer AddProgramLayer(IProgram program)
      {
         if (program.Layers.Count >= 8)
         {
            return null;
         }
         var id = GetFirstNotUsedLayerId();
         if (id < 0)
         {
            return null;
         }

         var layer = _layers[id];
         layer.State = LayerState.Added;
         layer.Reset();

         lock (_locker)
         {
            Connection.Update(layer);
         }

         program.Layers.Add(id);
			ValidateProgramLayers(program);

		 return layer;
      }
		
		/// <summary>
		/// The issue is that the layers may be duplicated and this breaks the layers removing and re-ordering
		/// Otherwise we would not need this code
		/// </summary>
		/// <param name="program"></param>
		void ValidateProgramLayers(IProgram program)
		{
			// Distinct keeps the first occurrence of each Id in its original order. Example: [2,
			// 5, 2] becomes [2, 5], and program.Layers is replaced with that new list.
			var duplicates = program.Layers.GroupBy(l => l).Any(g => g.Count() > 1);
			if (duplicates)
			{
				System.Diagnostics.Debugger.Break();
				var distinctLayers = program.Layers.Distinct().ToList();
				program.Layers = distinctLayers;
			}
		}

      /// <summary>
      /// Copies the layer into the lowest free slot and puts the new Id where the old one was, so
      /// layer order is kept and the count does not change, which is why the 8-layer cap is not
      /// checked. Example: [3, 9] copying 9 into free slot 12 gives [3, 12]. If layer.Id is not in
      /// program.Layers, IndexOf returns -1 and the indexer throws.
      /// </summary>
      public ILayer CopyProgramLayer(IProgram program, ILayer layer)
      {
         var id = GetFirstNotUsedLayerId();
         if (id < 0)
         {
            return null;
         }

         var newLayer = _layers[id];
         layer.CloneTo(newLayer);
         // Set after CloneTo so the copy is Added whatever state the clone copied.
         newLayer.State = LayerState.Added;

         lock (_locker)
         {
            Connection.Update(newLayer);
         }

         var index = program.Layers.IndexOf(layer.Id);
         program.Layers[index] = newLayer.Id;

			ValidateProgramLayers(program);

			return newLayer;
      }

      public void SaveLayers(IEnumerable<int> ids)
      {
         // Lazy query, evaluated once for the serialising loop and again by UpdateAll; both passes
         // pick the same layers because only color data changes in between.
         var layers = from layer in _layers where ids.Contains(layer.Id) select layer;
         foreach (var layer in layers)
         {
            layer.LoadColorToColorData();
         }

         lock (_locker)
         {
            Connection.UpdateAll(layers, true);
         }
      }

      /// <summary>
      /// Scans from 0 for the lowest Free layer and returns -1 when none of the 512 is free; it
      /// assumes _layers holds at least 512 entries.
      /// </summary>
      int GetFirstNotUsedLayerId()
      {
         int id = -1;
         for (int i = 0; i < 512; i++)
         {
            if (_layers[i].State == LayerState.Free)
            {
               id = i;
               break;
            }
         }
         return id;
      }

      /// <summary>
      /// A used layer referenced by no program, last program or scene program is reset to Free.
      /// Every layer that was in use before the call is written back, whether it changed or not.
      /// </summary>
      public void FreeNotUsedLayers()
      {
         var usedLayers = _layers.FindAll(l => l.State != LayerState.Free);
         foreach (var layer in usedLayers)
         {
            if (!IsLayerUsedByPrograms(layer, _programs) &&
                !IsLayerUsedByPrograms(layer, _lastPrograms) &&
                !IsLayerUsedByPrograms(layer, _scenePrograms))
            {
               layer.State = LayerState.Free;
               layer.Reset();
            }
         }

         lock (_locker)
         {
            Connection.UpdateAll(usedLayers, true);
         }
      }

      bool IsLayerUsedByPrograms(ILayer layer, IEnumerable<IProgram> programs)
      {
         int id = layer.Id;
         return programs.Any(program => program.Layers.Contains(id));
      }

      /// <summary>
      /// Counts Volatile layers in the backup and the current pool together. Example: 300 Volatile
      /// backup layers plus 250 Volatile pool layers make 550, which is above 512, so the result is
      /// false.
      /// </summary>
      public bool CanBeRestored(IEnumerable<ILayer> layers)
      {
         return layers.Concat(_layers).Count(l => l.State == LayerState.Volatile) <= 512;
      }

      /// <summary>
      /// With overwrite, each backup replaces the pool entry at its own Id and null is returned.
      /// Otherwise each backup is copied into the lowest free slot, and a map from backup Id to new
      /// Id is returned. Example: backups 5 and 6 with slots 0 and 1 free give {5: 0, 6: 1}.
      /// </summary>
      public Dictionary<int, int> RestoreLayers(IEnumerable<ILayer> backupLayers, bool overwrite)
      {
         if (overwrite)
         {
            foreach (var bl in backupLayers)
            {
               _layers[bl.Id] = bl;
            }
            lock (_locker)
            {
               Connection.UpdateAll(_layers, true);
            }
            return null;
         }
         var result = new Dictionary<int, int>();
         var updatedLayers = new List<ILayer>();
         foreach (var backupLayer in backupLayers)
         {
            // Finds the next free slot; it does not reuse one taken earlier in the loop because
            // that slot is marked Volatile below.
            int freeId = GetFirstNotUsedLayerId();
            if (freeId < 0)
            {
               System.Diagnostics.Debugger.Break();
               // Slots filled before this throw keep their new contents in memory but are not
               // written to the database.
               throw new Exception("Failed to get first not used layer id");
            }

            var freeLayer = _layers[freeId];
            backupLayer.CloneTo(freeLayer);
            freeLayer.State = LayerState.Volatile;
            updatedLayers.Add(freeLayer);
            // Dictionary.Add throws ArgumentException when two backups share an Id.
            result.Add(backupLayer.Id, freeLayer.Id);
         }
         lock (_locker)
         {
            Connection.UpdateAll(updatedLayers, true);
         }
         return result;
      }

      #endregion

      #region Lights

      public LightFilter LightFilter { get; set; }

      /// <summary>
      /// A light is listed only when it is visible, reports nonzero ProdId and HwRev, and has
      /// either a received name or a temporary name.
      /// </summary>
      bool GetLightsFilter(ILight light)
      {
         if (!light.IsVisible())
         {
            return false;
         }
         if (light.ProdId == 0 || light.HwRev == 0)
         {
            return false;
         }
         if (!light.NameReceived && !light.IsTemporaryName)
         {
            return false;
         }
         return true;
      }

      public IEnumerable<ILight> GetLights()
		{
			return FindLights(GetLightsFilter);
		}
		
		/// <summary>
		/// Drops the light whose Uuid equals the connected bridge's ESP32 uuid.
		/// </summary>
		public IEnumerable<ILight> GetLightsWithoutCurrentBridge()
		{
			var currentBridgeUuid = BridgeData.Current.GetEsp32Uuid();
			return GetLights().Where(l => l.Uuid != currentBridgeUuid);
		}

		/// <summary>
		/// Where is lazy, so the lock covers only building the query; the match runs later, when
		/// the caller enumerates it, outside the lock.
		/// </summary>
		public IEnumerable<ILight> FindLights(Func<ILight, bool> match)
      {
         lock (_locker)
         {
            return _lights.Where(match);
         }
      }

      /// <summary>
      /// Removes filter addresses that no target in _targets (soft-deleted ones included) uses as
      /// SetAddress; address 0 is kept. Addresses are collected first because removing from
      /// LightFilter.Targets while iterating it would break the foreach.
      /// </summary>
      void ValidateLightFilter()
		{
			var list = new List<int>();
			foreach (int addr in LightFilter.Targets)
			{
				if (addr != 0) //Isn't Null address
				{
					if (_targets.FirstOrDefault(t => t.SetAddress == addr) == null)
					{
						list.Add(addr);
					}
				}
			}				
			foreach (int addr in list)
			{
				LightFilter.Targets.Remove(addr);
			}
		}

      public IEnumerable<ILight> GetFilteredAndSortedLights()
      {
         var lights = GetLights();
         return LightFilter.SortAndFilterLights(LightFilter, lights);
      }

      /// <summary>
      /// True when there are no listed lights; otherwise stops at the first light whose firmware is
      /// below _minLayersVersion.
      /// </summary>
      public bool AreAllLightsSupportLayers()
      {
         var result = true;
         foreach (var light in GetLights())
         {
            result = FirmwareVersion.CreateFromVersionNumber(light.FirmwareVersionBuildNumber).CompareTo(_minLayersVersion) >= 0;
            if (!result)
            {
               break;
            }
         }
         return result;
      }

      /// <summary>
      /// Every cached light is written back, not only those whose set address was reset.
      /// </summary>
      public void ResetLightsSetAddress(int address)
      {
         lock (_locker)
         {
            foreach (var light in _lights)
            {
               if (light.SetIsLightIn(address))
               {
                  light.SetResetAddress(address);
               }
            }

            Connection.UpdateAll(_lights, false);
         }
      }

      /// <summary>
      /// Only flags the light Updated; the database write happens in the next
      /// LightObserver_ProcessLights.
      /// </summary>
      public void UpdateLightStandby(long uuid, bool isStandby)
      {
         lock (_locker)
         {
            var light = _lights.Find(l => uuid.Equals(l.Uuid));
            UpdateLight(light, l => l.IsStandby = isStandby);
         }
      }

		/// <summary>
		/// Unlike the flag-based updates, this writes the changed lights at once.
		/// </summary>
		public void UpdateLightsDmxStrobe(IEnumerable<long> uuids, DmxStrobe strobe)
		{
			lock (_locker)
			{
				List<ILight> find = _lights.FindAll(x => uuids.Contains(x.Uuid));
				foreach (ILight light in find)
				{
					light.DmxStrobe = strobe;
				}
				Connection.UpdateAll(find, false);
			}
		}

		/// <summary>
		/// A null dictionary means every cached light; otherwise only the keys are used and the
		/// values are ignored. Each light's Retries goes up by one and it is flagged Updated for
		/// the next processing pass.
		/// </summary>
		public void IncreaseLightsRetries(Dictionary<long, int> data)
      {
         lock (_locker)
         {
            var lights = new List<ILight>();
            if (data == null)
            {
					lights.AddRange(_lights);
            }
            else
            {
               foreach (var kvp in data)
               {
                  var isFound = _lights.Find(l => kvp.Key.Equals(l.Uuid));
                  lights.Add(isFound);
               }
            }

            foreach (var light in lights)
            {
               UpdateLight(light, l => l.Retries++);
            }
         }
      }

		/// <summary>
		/// The reverse of the Retries calculation in LightObserver_ProcessLights, at 15000 ms per
		/// retry. Example: Retries 2 at tick 100000 gives UpdatedAt 70000, and processing at that
		/// tick yields 30000 / 15000 = 2 again.
		/// </summary>
		public void Lights_RetriesToUpdatedAt()
		{
			lock (_locker)
			{
				int tick = Environment.TickCount;

				foreach (var light in _lights)
				{
					light.UpdatedAt =  tick - 15000 * light.Retries;
				}
				Connection.UpdateAll(_lights, false);
			}
		}

		/// <summary>
		/// Retries is recomputed as whole 15-second periods since UpdatedAt, e.g. 46000 ms gives 3.
		/// Then lights for which ToDelete is true are flagged and removed from both the database
		/// and the list, Updated lights are written in one batch, and any Added flag counts as a
		/// change. The view collection is rebuilt after the lock is released.
		/// </summary>
		public void LightObserver_ProcessLights()
      {
         bool hasChanges = false;
         lock (_locker)
         {
            foreach (var light in _lights)
            {
               int i = (int)((Environment.TickCount - light.UpdatedAt) / 15000);
               if (light.Retries != i)
               {
                  UpdateLight(light, l => l.Retries = i);
               }
            }

            foreach (var light in _lights.FindAll(l => l.ToDelete()))
            {
               light.Flags |= LightFlags.Deleted;
            }

            // A separate list is built so lights can be removed from _lights while looping over
            // it.
            var toDelete = _lights.FindAll(l => l.Flags.HasFlag(LightFlags.Deleted));
            foreach (var light in toDelete)
            {
               Connection.Delete(light);
               _lights.Remove(light);
            }

            var toLightUpdate = _lights.FindAll(l => l.Flags.HasFlag(LightFlags.Updated));
            Connection.UpdateAll(toLightUpdate, false);

            var haveNew = _lights.Any(l => l.Flags.HasFlag(LightFlags.Added));

            hasChanges = toDelete.Count > 0 || toLightUpdate.Count > 0 || haveNew;
         }

         if (hasChanges)
         {
            UpdateLightBasedCollections();
         }
      }

      void UpdateLightBasedCollections()
      {
	      SortLightsVmCollection();
      }

		/// <summary>
		/// A null payload is skipped. newLights lets several acks from one new uuid in a batch
		/// reuse the light created by the first. A new light is inserted at once and flagged Added;
		/// a known light is only flagged Updated. Any exception ends the loop silently, and acks
		/// handled before it stay applied.
		/// </summary>
		public void UpdateLightsFromAckDataList(AckDataList acks)
      {
         lock (_locker)
         {
	         try
	         {
		         var newLights = new Dictionary<long, ILight>();

		         foreach (var ack in acks)
		         {
			         if (ack.payload != null)
			         {
				         ILight light = null;
				         var add = false;
				         if (newLights.ContainsKey(ack.uuid))
				         {
					         light = newLights[ack.uuid];
				         }
				         else
				         {
					         light = _lights.Find(l => ack.uuid.Equals(l.Uuid));
					         if (light == null)
					         {
						         add = true;
						         light = new LightEntity
						         {
							         Uuid = ack.uuid
						         };
						         _lights.Add(light);
						         newLights.Add(ack.uuid, light);
					         }
				         }

				         FillLightFromAck(ack, light);

				         // add is true only for the first ack of a new light, so later acks for it
				         // in the same batch flag it Updated instead of inserting it again.
				         if (add)
				         {
					         light.Flags |= LightFlags.Added;
					         Connection.Insert(light);
				         }
				         else
				         {
					         UpdateLight(light, null);
				         }
			         }
		         }
	         }
	         catch (Exception)
	         {
		         // Why can 'foreach (var ack in acks)' throw this exception???
	         }
		}
      }

		void FillLightFromAck(AckData ack, ILight light)
		{
			ack.payload.FillLight(light);
			switch (ack.ackType)
			{
				// The general info ack is the light's regular status reply: it shows the light
				// answered, so its retry count and timestamp are reset.
				case (int)sch_ack_type.LSPROTO_ACK_GENERAL_INFO:
					light.Retries = 0;
					light.UpdatedAt = Environment.TickCount;
					break;
			}
		}

      /// <summary>
      /// Adds and inserts without taking the lock and without setting any light flag.
      /// </summary>
      public void AddLights(IEnumerable<LightEntity> lights)
      {
         foreach (var light in lights)
         {
            _lights.Add(light);
            Connection.Insert(light);
         }
      }

      /// <summary>
      /// Sets the flag both on each cached light and directly in the lights table through a raw SQL
      /// update of update_now.
      /// </summary>
      public void SetLightsUpdateNowForOne()
      {
         lock (_locker)
         {
            foreach (var light in _lights)
            {
               light.UpdateNow = 1;
            }
            Connection.Execute("update lights set update_now = 1");
         }
      }

      /// <summary>
      /// The view collection is rebuilt after the lock is released.
      /// </summary>
      public void DeleteAllLights()
      {
         lock (_locker)
         {
            _lights.Clear();
            Connection.DeleteAll<LightEntity>();
         }
         UpdateLightBasedCollections();
      }

	   /// <summary>
	   /// Affects every cached light with that ProdId and HwRev, visible or not, and changes memory
	   /// only. Rebooting2 is cleared while Rebooting is set, and the reboot time is stamped.
	   /// </summary>
	   public void SetLightsRebooted(ProductKey prodKey)
	   {
		   var lights = _lights.Where(l => l.ProdId == prodKey.ProdId && l.HwRev == prodKey.HwRev);
		   var now = Environment.TickCount;
		   foreach (var light in lights)
		   {
			   light.Rebooting = true;
			   light.Rebooting2 = false;
			   light.RebootedAt = now;
		   }
	   }

	   /// <summary>
	   /// updater may be null; the light is flagged Updated either way, which is how
	   /// LightObserver_ProcessLights finds lights to write.
	   /// </summary>
	   void UpdateLight(ILight light, Action<ILight> updater)
      {
         if (updater != null)
         {
            updater.Invoke(light);
         }
         light.Flags |= LightFlags.Updated;
      }
	   #endregion

		/// <summary>
		/// Created in Initialize from the loaded light entities.
		/// </summary>
		public LightsVMCollection LightsVmCollection { get; set; }

		/// <summary>
		/// Replaces the whole collection contents and signals a Reset change.
		/// </summary>
		public void SortLightsVmCollection()
		{
			var lights = GetFilteredAndSortedLights();
			LightsVmCollection.UpdateCollection(lights, NotifyCollectionChangedAction.Reset);
		}

		/// <summary>
		/// Filling an already occupied slot pauses an attached debugger and then overwrites it.
		/// </summary>
		public void SetNewProgram(IProgram program, IEnumerable<SceneTarget> sceneTargets = null)
		{
			if (_newProgram != null)
			{
				System.Diagnostics.Debugger.Break();
			}
			_newProgram = new NewProgram
				{
					Program = program,
					SceneTargets = sceneTargets
				};
		}

		/// <summary>
		/// A second call without a new SetNewProgram returns null.
		/// </summary>
		public NewProgram TakeNewProgram()
		{
			var np = _newProgram;
			_newProgram = null;
			return np;
		}

		/// <summary>
		/// Without scene targets the program is saved as a normal program; with them it is saved as
		/// a scene and its scene programs are rebuilt.
		/// </summary>
		public void SaveNewProgram(NewProgram newProgram)
		{
			if (newProgram == null)
			{
				System.Diagnostics.Debugger.Break();
				return;
			}
			if (newProgram.SceneTargets == null)
			{
				SavePrograms(new[] { newProgram.Program });
			}
			else
			{
				SaveScene(newProgram.Program, newProgram.SceneTargets);
			}
		}

		#region Firmware Updates

		// This is the list of products + bridge
		public ObservableCollection<ProductInfo> ProductsInfos { get; set; }

		/// <summary>
		/// The collection is created empty and filled by the first refresh.
		/// </summary>
		void InitializeProductInfos()
		{
         ProductsInfos = new ObservableCollection<ProductInfo>();
			RefreshProductInfos();
		}

		/// <summary>
		/// The bridge entry's MinBuildNumber and MaxBuildNumber both equal the bridge's current
		/// firmware number.
		/// </summary>
		public void OnControllerConnected()
		{
			var prodKey = BridgeData.Current.GetCurrentBridgeProdKey();
			var versionBuildNumber = BridgeData.Current.FirmwareVersion.VersionNumber;
			_bridgeProductInfo = new ProductInfo(prodKey, true)
				{
					MinBuildNumber = versionBuildNumber,
					MaxBuildNumber = versionBuildNumber
				};
			RefreshProductInfos();
		}

		public void OnControllerDisconnected()
		{
			_bridgeProductInfo = null;
			RefreshProductInfos();
		}

		/// <summary>
		/// In Manual update mode the bridge entry is kept at index 0. Then, for each product
		/// returned by the repository, its entry is removed when the product has no firmware or no
		/// matching light other than the bridge; otherwise it is created or updated. Example: three
		/// lights with builds 0, 120 and 120, one with an update available, give Count 3,
		/// BuildNumbers [120, 120] and UpdateAvailableCount 1.
		/// </summary>
		public void RefreshProductInfos()
		{
			ProductInfo currBridgeProductInfo = SelmerelPref.update_mode == FirmwareUpdateMode.Manual
               ? _bridgeProductInfo
               : null;
         if (currBridgeProductInfo != null)
         {
            if (!ProductsInfos.Contains(_bridgeProductInfo))
            {
               ProductsInfos.Insert(0, _bridgeProductInfo);
				}
            var product = ProductRepository.GetProduct(currBridgeProductInfo.Key.ProdId, currBridgeProductInfo.Key.HwRev);
            currBridgeProductInfo.UpdateFromProduct(product);
			}
			else
			{
            // The bridge entry is removed only when it is at index 0.
            var firstProductsInfo = ProductsInfos.FirstOrDefault();
            if (firstProductsInfo != null && firstProductsInfo.IsBridge)
            {
               ProductsInfos.RemoveAt(0);
					}
				}

			// Entries are removed after the loop; entries for products not returned by
			// GetProductsForRefresh are left as they are.
			var productsInfoToDelete = new List<ProductInfo>();
         var lights = GetLightsWithoutCurrentBridge().ToList();
         var productsToRefresh = ProductRepository.GetProductsForRefresh().ToList();
         foreach (var product in productsToRefresh)
         {
            // Ignore any light that firmware not received yet
            var key = product.Key;
            var productInfo = ProductsInfos.FirstOrDefault(i => i.Key.Equals(key) && !i.IsBridge);
            var showProduct = product.Firmwares.Count != 0;
            if (!showProduct)
            {
               if (productInfo != null)
               {
                  productsInfoToDelete.Add(productInfo);
							}
               continue;
						}
            var productLights = lights.Where(l => l.ProdId == key.ProdId && l.HwRev == key.HwRev).ToList();
            var anyProductLight = productLights.Any();
            if (!anyProductLight)
            {
               if (productInfo != null && !productInfo.IsBridge)
               {
                  productsInfoToDelete.Add(productInfo);
						}
               continue;
					}

            if (productInfo == null)
            {
               productInfo = new ProductInfo(product.Key, false);
               ProductsInfos.Add(productInfo);
            }

            var count = productLights.Count;
            var buildNumbers = productLights.Select(l => l.FirmwareVersionBuildNumber).Where(number => number > 0).ToList();
            var updateAvailableCount = productLights.Count(l => l.IsUpdateAvailable);

            productInfo.Count = count;
            productInfo.BuildNumbers = buildNumbers;
            productInfo.UpdateAvailableCount = updateAvailableCount;
            productInfo.UpdateFromProduct(product);
			}

			foreach (var productInfo in productsInfoToDelete)
			{
            ProductsInfos.Remove(productInfo);
			}
		}

		/// <summary>
		/// Pairs a product entry with the latest firmware found for it.
		/// </summary>
		public class AutoUpdate
		{
			public ProductInfo Data;
			public FirmwareVersion Version;
		}

		/// <summary>
		/// Refreshes the entries, then returns the first one in collection order (the bridge first
		/// in Manual mode) that has a latest firmware and can start an auto update. Returns null
		/// when none qualifies or when anything throws.
		/// </summary>
		public AutoUpdate GetNextLightToStartAutoUpdate()
		{
			try
			{
				RefreshProductInfos();

				foreach (var data in ProductsInfos)
				{
					var version = data.Firmwares.GetLatest();
					if (version != null && data.CanStartAutoUpdate())
					{
						return new AutoUpdate
							{
								Data = data,
								Version = version
							};
					}
				}
				
				return null;
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Counts lights per build number for the non-bridge entry with that key. Example:
		/// BuildNumbers [120, 120, 130] give {120: 2, 130: 1}. Returns null when no entry matches
		/// or when anything throws.
		/// </summary>
		public ProductInfoStatistics GetProductInfoStatistics(ProductKey key)
         {
            try
            {
                RefreshProductInfos();

                var result = new ProductInfoStatistics();
                
                var data = ProductsInfos.FirstOrDefault((i) => i.Key.Equals(key) && !i.IsBridge);
                if (data == null)
                {
                    return null;
                }

                foreach (var buildNumber in data.BuildNumbers)
                {
                    if (result.ContainsKey(buildNumber))
                    {
                        result[buildNumber] += 1;
                    }
                    else
                    {
                        result.Add(buildNumber, 1);
                    }
                }
               
                return result;
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
            return null;
        }

		/// <summary>
		/// Looks only at lights that pass the listing filter of GetLights.
		/// </summary>
		public bool CheckIfLightsRebooting(ProductKey key)
		{
			return GetLights().Where(l => l.ProdId == key.ProdId && l.HwRev == key.HwRev).ToList().Any(l => l.Rebooting || l.Rebooting2);
		}

      /// <summary>
      /// Unlike the statistics lookup, this does not skip the bridge entry; returns 0 when no entry
      /// matches.
      /// </summary>
      public int GetProductInfoCountToReset(ProductKey key)
      {
         RefreshProductInfos();
         return ProductsInfos.FirstOrDefault(i => i.Key.Equals(key))?.CountToReset ?? 0;
      }

		#endregion

		#region Db Tile Pages

		/// <summary>
		/// A page at a grid position together with its parsed name index; Page is null while that
		/// position has no page.
		/// </summary>
		class Item
		{
			public ITileGridPage Page;
			public PageName Index;
		}

		public IEnumerable<ITileGridPage> GetProgramPages()
		{
			return _programPages;
		}

		/// <summary>
		/// Exceptions from generation are logged and not rethrown.
		/// </summary>
		public void GenerateProgramPages(bool smallTiles, ref int current, ref int count)
		{
			try
			{
				GenerateProgramPagesInternal(smallTiles, ref current, ref count);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debugger.Break();
				Logger.Error(TAG, ex.Message, "GenerateProgramPages", 30);
			}
		}

		void ValidateProgramPages(bool smallTiles, ref int current, ref int count)
		{
			// With small tiles, current is rounded down to an even page, e.g. 5 becomes 4.
			if (smallTiles)
			{
				if (current % 2 > 0) // i.e. 1, 3, 5, 7
				{
					current--; // 0, 2, 4, 6
				}
			}

			// no artificial pages created for zero category
			if (count == 0)
			{
				// count is not changed, so the generation loops that follow do nothing for this
				// call.
				var page = new ProgramPage { Name = "Page 0" };
				InsertOrUpdateProgramPages(new[] { page });
			}
		}
		
		/// <summary>
		/// Fills every missing position below count with a new page whose name is generated between
		/// its neighbours' names. Example: count 4 with pages at 0 and 3; position 1 uses page 0
		/// and, since 2 is also missing, page 3; position 2 then uses the page just generated for 1
		/// and page 3.
		/// </summary>
		void GenerateProgramPagesInternal(bool smallTiles, ref int current, ref int count)
		{
			ValidateProgramPages(smallTiles, ref current, ref count);

			var pages = new List<ITileGridPage>();
			for (int i = 0; i < count; i++)
			{
				ITileGridPage o = GetProgramPage(i);
				pages.Add(o);
			}

			var list = new List<Item>();
			for (int i = 0; i < count; i++)
			{
				ITileGridPage o = pages[i];
				var item = new Item();
				if (o != null)
				{
					var parsedName = PageName.ParseName(o.Name);
					PageName index = parsedName == null ? null : new PageName(parsedName);
					item.Page = o;
					item.Index = index;
				}
				list.Add(item);
			}

			for (int j = 0; j < count; j++)
			{
				if (list[j].Page == null)
				{
					Item itemPrev = j == 0 ? null : list[j - 1];
					Item itemNext = j == count - 1 ? null : list[j + 1];
					// Looks ahead at most two positions; if both are missing, index2 comes from an
					// empty item and is null.
					if (j < count - 2 && itemNext.Page == null)
						itemNext = list[j + 2];
					PageName index1 = itemPrev == null ? null : itemPrev.Index;
					PageName index2 = itemNext == null ? null : itemNext.Index;
					PageName index3 = PageName.Generate(j, index1, index2);
					if (index3 == null)
					{
						System.Diagnostics.Debugger.Break();
					}
				
					index3.Compress();
					var str = PageName.FormatName(index3.GetIndex());
					var programPage = new ProgramPage
					{
						Position = j,
						Name = str
					};
					// Replacing the entry makes the generated page the previous neighbour for the
					// next missing position.
					list[j] = new Item
					{
						Page = programPage,
						Index = index3
					};
				}
			}

			pages.Clear();
			foreach (var i in list)
			{
				// Existing pages have nonzero Ids, so only the newly generated ones are inserted.
				if (i.Page.Id == 0)
				{
					pages.Add(i.Page);
				}
			}
			InsertOrUpdateProgramPages(pages);
		}

		/// <summary>
		/// Returns null when no page has that position.
		/// </summary>
		public ITileGridPage GetProgramPage(int position)
		{
			return _programPages.FirstOrDefault(p => p.Position.Equals(position));
		}

		/// <summary>
		/// Shifts every page at or after position up by one, saving each, then inserts an unnamed
		/// page there. Example: pages at 0, 1 and 2, inserting at 1, leave pages at 0, 2 and 3 plus
		/// the new one at 1.
		/// </summary>
		public void InsertProgramPageAfterArrange(int position)
		{
			foreach (var page in _programPages)
			{
				if (page.Position >= position)
				{
					page.Position++;
					Connection.Update(page);
				}
			}
			var program = new ProgramPage {Position = position, Name = ""};
			InsertOrUpdateProgramPages(new []{ program }, true);
		}

		/// <summary>
		/// Pages with Id 0, or all pages when forceInsert is set, are added to the cache and
		/// inserted; other pages are only updated and are expected to be cached already.
		/// </summary>
		public void InsertOrUpdateProgramPages(IEnumerable<ITileGridPage> programPages, bool forceInsert = false)
      {
         lock (_locker)
         {
            foreach (var programPage in programPages)
            {
               if (programPage.Id == 0 || forceInsert)
               {
                  _programPages.Add(programPage);
                  Connection.Insert(programPage);
               }
               else
               {
                  Connection.Update(programPage);
               }
            }
         }
		}

      public void DeleteAllProgramPages()
		{
			lock (_locker)
			{
				_programPages.Clear();
				Connection.DeleteAll<ProgramPage>();
			}
		}

		/// <summary>
		/// Matching pages are chosen outside the lock and then removed and deleted under it.
		/// </summary>
		public void DeleteProgramPages(IEnumerable<int> ids)
		{
			var deletedPages = _programPages.FindAll(p => ids.Contains(p.Id));
			lock (_locker)
			{
				foreach (var page in deletedPages)
				{
					_programPages.Remove(page);
					Connection.Delete(page);
				}
			}
		}

      #endregion

      #region Programs

      /// <summary>
      /// Unordered returns the live list; ordered returns a lazy OrderBy over it.
      /// </summary>
      public IEnumerable<IProgram> GetPrograms(bool orderByPosition = false)
		{
			if (!orderByPosition)
			{
				return _programs;
			}
			return _programs.OrderBy(program => program.Position);
		}

		public IProgram GetProgram(Guid uuid)
		{
			return _programs.FirstOrDefault(p => p.UniqueId.Equals(uuid));
		}

      public void DeleteAllPrograms()
		{
			lock (_locker)
			{
				_programs.Clear();
				Connection.DeleteAll<ProgramEntity>();
			}
		}

		/// <summary>
		/// Scene rows of scene programs go first, then the programs. Deleted targets left without
		/// scene programs are purged next, and layers are freed last, so layers referenced only by
		/// the removed programs become Free.
		/// </summary>
		public void DeletePrograms(IEnumerable<int> ids)
		{
			var deletedPrograms = _programs.FindAll(p => ids.Contains(p.Id));
			foreach (var program in deletedPrograms)
			{
				if (program.FunctionType == ProgramFunction.Scene)
				{
					DeleteScene(program);
				}
			}
			lock (_locker)
			{
				foreach (var program in deletedPrograms)
				{
					_programs.Remove(program);
					Connection.Delete(program);
				}
			}
			DeleteUnusedTargets();
			FreeNotUsedLayers();
		}

		public void SavePrograms(IEnumerable<IProgram> programs, bool forceInsert = false)
		{
			InsertOrUpdatePrograms(programs, forceInsert);
		}
		
		/// <summary>
		/// Copies a tile program into every scene program with the same UniqueId that is also a
		/// tile, except one with the same Id. The program must be a tile with a nonempty UniqueId.
		/// The lazy query runs twice; CloneProgramTo copies the same UniqueId and IsTile back, so
		/// the second pass sees the same set.
		/// </summary>
		public void UpdateTilePrograms(IProgram program)
		{
			if (!program.IsTile || Guid.Empty.Equals(program.UniqueId))
			{
				System.Diagnostics.Debugger.Break();
				return;
			}

			var foundScenePrograms = FindScenePrograms(p => p.Id != program.Id && p.IsTile && program.UniqueId.Equals(p.UniqueId));
			
			lock (_locker)
			{
				foreach (var sp in foundScenePrograms)
				{
					CloneProgramTo(program, sp);
				}

				Connection.UpdateAll(foundScenePrograms, true);
			}
		}

		/// <summary>
		/// Color data is serialised for all programs before the lock. Id 0 or forceInsert adds to
		/// the cache and inserts; other programs get TransactionId incremented and are updated.
		/// </summary>
		void InsertOrUpdatePrograms(IEnumerable<IProgram> programs, bool forceInsert)
		{
			foreach (var program in programs)
			{
				program.LoadColorToColorData();
			}

			lock (_locker)
			{
				foreach (var program in programs)
				{
					if (program.Id == 0 || forceInsert)
					{
						_programs.Add(program);
						Connection.Insert(program);
					}
					else
					{
						program.TransactionId++;
						Connection.Update(program);
					}
				}
			}
		}

		#region Program Cloning

		/// <summary>
		/// Copies the Id as well, so saving the clone goes down the update path of
		/// InsertOrUpdatePrograms.
		/// </summary>
		public static IProgram CreateClonedProgram(IProgram program, bool forEdit = false)
		{
			var result = new ProgramEntity();
			CloneProgramTo(program, result, forEdit);
			result.Id = program.Id; // on edit, i.e. we can use the same program after it was altered
			return result;
		}

		/// <summary>
		/// Copies identity, name, effect, the four colors (each wrapped in a new TrueColor), every
		/// parameter in BoxCommandParamValidator.KEYS, function type, flags and layer Ids. Layers
		/// are replaced, but targets are appended to whatever result already holds. With forEdit,
		/// the source's live layers are marked Volatile through Instance.
		/// </summary>
		public static void CloneProgramTo(IProgram source, IProgram result, bool forEdit = false)
		{
			result.UniqueId = source.UniqueId;
			result.IsTile = source.IsTile;
			result.Name = source.Name;
			result.EffectId = source.EffectId;
			var color1 = source.GetColor((int)ColorHolderIndex.Color1);
			var color2 = source.GetColor((int)ColorHolderIndex.Color2);
			var color3 = source.GetColor((int)ColorHolderIndex.Color3);
			var super = source.GetColor((int)ColorHolderIndex.SuperSet);
			result.SetColor(new TrueColor(color1), (int)ColorHolderIndex.Color1);
			result.SetColor(new TrueColor(color2), (int)ColorHolderIndex.Color2);
			result.SetColor(new TrueColor(color3), (int)ColorHolderIndex.Color3);
			result.SetColor(new TrueColor(super), (int)ColorHolderIndex.SuperSet);
			foreach (var index in BoxCommandParamValidator.KEYS)
			{
				result.SetParam(index, source.GetParam(index));
			}
			result.FunctionType = source.FunctionType;
			result.Flash = source.Flash;
			result.SelectiveMask = source.SelectiveMask;
			result.IsOpenedFromTEM = source.IsOpenedFromTEM;
			result.Layers.Clear();
			result.Layers.AddRange(source.Layers);
			if (source.TargetList != null)
			{
				foreach (var target in source.TargetList)
				{
					result.AddTarget(target);
				}
			}

			if (forEdit)
			{
				var layers = Instance.GetProgramLayers(source);
				foreach (var layer in layers)
				{
					layer.State = LayerState.Volatile;
				}
			}
		}

		#endregion

		public IProgram EditedScene
		{
			get => _editedScene;
			set => _editedScene = value;
		}

		#endregion

		#region Scenes

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public IEnumerable<ISceneProgram> GetScenePrograms()
		{
			return _scenePrograms;
		}

		/// <summary>
		/// Matches on both program Id and set Id; returns null when no row matches.
		/// </summary>
		public ISceneProgram GetSceneProgram(int programID, int setID)
		{
			return _scenePrograms.FirstOrDefault(x => x.ProgramId == programID && x.SetId == setID);
		}

		IEnumerable<ISceneProgram> FindScenePrograms(Func<ISceneProgram, bool> predicate)
		{
			return _scenePrograms.Where(predicate);
		}
		
		/// <summary>
		/// An unsaved program (Id 0) gets a preview built from the set targets' last programs;
		/// these objects are not cached or stored.
		/// </summary>
		public IEnumerable<ISceneProgram> GetScenePrograms(IProgram program)
		{
			if (program.Id == 0)
			{
				return GetNewScene();
			}
			return FindScenePrograms(sp => sp.ProgramId == program.Id);
		}

		public void AddSceneProgram(ISceneProgram sceneProgram)
		{
			lock (_locker)
			{
				_scenePrograms.Add(sceneProgram);
				Connection.Insert(sceneProgram);
			}
		}
		
		/// <summary>
		/// For a saved program, its old scene rows are removed and deleted targets left without
		/// scene programs are purged before the program is saved. A new program gets its Id from
		/// that save, and one scene program per target is then built from the target's last
		/// program.
		/// </summary>
		public void SaveScene(IProgram program, IEnumerable<SceneTarget> sceneTargets)
		{
			if (program.Id != 0)
			{
				DeleteScene(program);
				DeleteUnusedTargets();
			}
			InsertOrUpdatePrograms(new [] {program}, false);
			foreach (var target in sceneTargets)
			{
				var sp = CreateSceneProgram(program.Id, target);
				sp.LoadColorToColorData();
				if (!target.LinkedTile)
				{
					// Targets not linked to a tile drop the tile identity copied from the last
					// program.
					sp.IsTile = false;
					sp.UniqueId = Guid.Empty;
				}
				AddSceneProgram(sp);
			}
		}

		/// <summary>
		/// Uses set targets that have a last program: the selected ones if any are selected,
		/// otherwise all of them. The result is lazy, so each enumeration builds new scene program
		/// objects.
		/// </summary>
		IEnumerable<ISceneProgram> GetNewScene()
		{
			var lastTargets = FindTargets(t => t.Type == TargetTypes.Set && t.LastProgram > 0);
			var got = lastTargets.Where(t => t.IsSelected);
			if (!got.Any())
			{
				got = lastTargets;
			}
			return got
			   .Select(t => new SceneTarget {Target = t})
			   .Select(st => CreateSceneProgram(0, st));
		}
		
		/// <summary>
		/// Expects the target to have a cached last program, which is used as the clone source.
		/// </summary>
		ISceneProgram CreateSceneProgram(int programId, SceneTarget sceneTarget)
		{
			var result = new SceneProgram
			{
				ProgramId = programId,
				HasSubmaster = sceneTarget.HasSubmaster,
				SetId = sceneTarget.Target.Id,
				Submaster = sceneTarget.Target.Submaster
			};
			CloneProgramTo(Instance.GetExistingLastProgram(sceneTarget.Target), result);
			return result;
		}

		void DeleteScene(IProgram program)
		{
			// Materialised before removal so taking rows out of _scenePrograms does not disturb
			// the lazy query.
			var sps = FindScenePrograms(sp => sp.ProgramId == program.Id).ToList();
			lock (_locker)
			{
				foreach (var sp in sps)
				{
					_scenePrograms.Remove(sp);
					Connection.Delete(sp);
				}
			}
		}

		public void DeleteAllScenePrograms()
		{
			lock (_locker)
			{
				_scenePrograms.Clear();
				Connection.DeleteAll<SceneProgram>();
			}
		}

		/// <summary>
		/// Moves every scene program from deletedTarget to target, then removes deletedTarget for
		/// good and saves the moved rows.
		/// </summary>
		public void FinalizeDeletedTargetRestore(ITarget target, ITarget deletedTarget)
		{
			var updated = new List<ISceneProgram>();
			foreach (var sp in _scenePrograms)
			{
				if (sp.SetId == deletedTarget.Id)
				{
					sp.SetId = target.Id;
					updated.Add(sp);
				}
			}
			lock (_locker)
			{
				_targets.Remove(deletedTarget);
				Connection.Delete(deletedTarget);
				Connection.UpdateAll(updated, true);
			}
		}

		/// <summary>
		/// Scene programs not in the cache are ignored.
		/// </summary>
		public void UpdateSceneProgram(ISceneProgram sceneProgram)
		{
			if (!_scenePrograms.Contains(sceneProgram))
			{
				return;
			}
			Connection.Update(sceneProgram);
		}

		#endregion

		#region Sets
		/// <summary>
		/// Marks addresses 1 to 254 used by set targets or by any of a listed light's four set
		/// slots, and returns the lowest free one. Example: sets at 1 and 2 and a light in 4 give
		/// 3. When all 254 are taken the result is 1; out-of-range addresses are skipped after
		/// pausing an attached debugger.
		/// </summary>
		public int GetAddressForNewSet()
		{
			var isUsed = new bool[256];
			foreach (var set in GetTargets().Where(t => t.Type == TargetTypes.Set))
			{
				var addr = set.SetAddress;
				if (addr >= 1 && addr <= 0xfe)
				{
					isUsed[addr] = true;
				}
				else
				{
					System.Diagnostics.Debugger.Break();
				}
			}
			foreach (ILight light in GetLights())
			{
				for (int index = 0; index < 4; index++)
				{
					int addr = light.SetAddr[index];
					if (addr != 0)
					{
						if (addr >= 1 && addr <= 0xfe)
						{
							isUsed[addr] = true;
						}
						else
						{
							System.Diagnostics.Debugger.Break();
						}
					}
				}
			}
			int free = 0;
			for (int addr = 1; addr <= 0xfe; addr++)
			{
				if (!isUsed[addr])
				{
					free = addr;
					break;
				}
			}
			if (free == 0)
			{
				free = 1;
			}

			return free;
		}

		/// <summary>
		/// called after set edit is cancelled
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public bool AnyLightsForTarget(ITarget target)
		{
			// True when any listed light has the target's address in one of its four set slots.
			var setAddress = target.SetAddress;
			return GetLights().Any(light => GetLightSetIndex(light, setAddress) != -1);
		}

		/// <summary>
		/// called when set is edited
		/// </summary>
		/// <param name="target"></param>
		/// <param name="flowPosition"></param>
		/// <returns></returns>
		public IEnumerable<ILight> GetLightsForTarget(ITarget target, int flowPosition)
		{
			// A set with SetSize above 1 is a flow. A light matches when its slot for this address
			// has the same flow flag and, for flows, its position equals flowPosition. Example:
			// address 7, SetSize 3, flowPosition 2, with SetAddr [0, 7, 0, 0], SetIsFlow[1] true
			// and SetPos[1] 2, matches.
			var isFlow = target.SetSize > 1;
			var setAddress = target.SetAddress;
			
			return GetLights().Where(light =>
			{
				var setIndex = GetLightSetIndex(light, setAddress);
				if (setIndex == -1)
				{
					return false;
				}
				if (light.SetIsFlow[setIndex] != isFlow)
				{
					return false;
				}
				if (isFlow && flowPosition != light.SetPos[setIndex])
				{
					return false;
				}
				return true;
			});
		}

		/// <returns>The light set index.</returns>
		/// <param name="light">Light.</param>
		/// <param name="setAddress">Set address.</param>
		public static int GetLightSetIndex(ILight light, int setAddress)
		{
			// Returns the lowest matching slot among the four; since 0 marks an empty slot
			// elsewhere, asking for address 0 returns the first empty slot.
			for (int i = 0; i < 4; i++)
			{
				if (light.SetAddr[i] == setAddress)
				{
					return i;
				}
			}
			return -1; // not found
		}

		#endregion

		#region Targets
		
		/// <summary>
		/// Passed with TargetsUpdated. None suppresses the event, and Selection also triggers the
		/// selection-changed handling; other values are only passed to listeners.
		/// </summary>
		public enum TargetUpdateType
		{
			None,
			LastProgram,
			Brightness,
			Selection,
			Identify,
			Deleted,
			Full,
			DontCalculateBrightnessForWtcBoxes
		}

		/// <summary>
		/// Raised by UpdateTargets with a list copy of the saved targets whenever the type is not
		/// None.
		/// </summary>
		public event Action<List<ITarget>, TargetUpdateType> TargetsUpdated;

		public TargetFilter TargetFilter { get; private set; }

		/// <summary>
		/// Soft-deleted targets, kept because scene programs still reference them.
		/// </summary>
		public IEnumerable<ITarget> GetDeletedTargets()
		{
			return _targets.Where(t => t.IsDeleted).OrderBy(t => t.Position);
		}

		/// <summary>
		/// Lazy query: every enumeration re-reads _targets, skipping soft-deleted ones and ordering
		/// by Position.
		/// </summary>
		public IEnumerable<ITarget> GetTargets()
		{
			return _targets.Where(t => !t.IsDeleted).OrderBy(t => t.Position);
		}

		public IEnumerable<ITarget> GetFilteredAndSortedTargets(TargetFilter filter = null)
		{
			filter = filter ?? TargetFilter;
			var targets = GetTargets();
			return filter.SortAndFilterTargets(targets);
		}

		/// <summary>
		/// Includes soft-deleted targets.
		/// </summary>
		public IEnumerable<ITarget> GetAllTargets()
		{
			return _targets.OrderBy(t => t.Position);
		}

		public IEnumerable<ITarget> FindTargets(Func<ITarget, bool> predicate)
		{
			return _targets.Where(t => !t.IsDeleted).Where(predicate);
		}
		
		bool AnyTarget(Func<ITarget, bool> predicate)
		{
			return _targets.Where(t => !t.IsDeleted).Any(predicate);
		}

		public ITarget FindTarget(Func<ITarget, bool> predicate)
		{
			return _targets.Where(t => !t.IsDeleted).FirstOrDefault(predicate);
		}

		/// <summary>
		/// Looks up by database Id, including soft-deleted targets.
		/// </summary>
		public ITarget GetTarget(int id)
		{
			return _targets.FirstOrDefault(t => t.Id.Equals(id));
		}

		public ITarget GetTarget(Guid uuid)
		{
			return _targets.FirstOrDefault(t => t.UniqueId.Equals(uuid));
		}

		public void InsertTarget(ITarget target)
		{
			lock (_locker)
			{
				_targets.Add(target);
				Connection.Insert(target);
			}
		}

		/// <summary>
		/// A new UniqueId is assigned every time. With autoPosition, a live target gets a
		/// TilePosition one above the highest live one (e.g. 0, 3 and 5 give 6); otherwise Position
		/// is set to 0. An All target is selected when no other type is selected.
		/// </summary>
		public void AddTarget(ITarget target, bool autoPosition = true)
		{
			target.UniqueId = Guid.NewGuid();
			if (autoPosition)
			{
				if (_targets.Any(x => !x.IsDeleted) && !target.IsDeleted)
				{
					var position = _targets.Where(x => !x.IsDeleted).Max(t => t.TilePosition);
					target.TilePosition = position + 1;
				}
				else
				{
					target.Position = 0;
				}
			}
			InsertTarget(target);
			if (target.Type == TargetTypes.All)
			{
				if (!AnyTarget(t => t.IsSelected && t.Type != TargetTypes.All))
				{
					target.IsSelected = true;
					UpdateTarget(target);
				}
			}
		}

		public void AddTappingTarget(ITarget target)
		{
			target.Type = TargetTypes.Tapping;
			target.Name = Localization.Current.targets_name_tapping;
			AddTargetFromUser(target);
		}

		public void AddAllLightsTarget(ITarget target)
		{
			target.Type = TargetTypes.All;
			target.Name = Localization.Current.target_all_lights;
			AddTargetFromUser(target);
		}

		public void AddProductTarget(ITarget target, int modelId, string modelName)
		{
			target.Type = TargetTypes.Product;
			target.ProdId = modelId;
			target.Name = modelName;
			AddTargetFromUser(target);
		}
		
		/// <summary>
		/// A new set starts with Brightness 1, Submaster 1 and ProgramBrightness 0.99.
		/// </summary>
		public void AddSetTarget(ITarget target)
		{
			target.Type = TargetTypes.Set;
			target.Brightness = 1;
			target.Submaster = 1;
			target.ProgramBrightness = 0.99;
			AddTargetFromUser(target);
		}

		/// <summary>
		/// Every user-created target is added with auto positioning and then reported to
		/// PassOnControl as an important change.
		/// </summary>
		void AddTargetFromUser(ITarget target)
		{
			AddTarget(target);
			PassOnControl.OnImportantChanges();
		}

		/// <summary>
		/// With no targets left, ValidateLightFilter removes every nonzero address from the light
		/// filter.
		/// </summary>
		public void DeleteAllTargets()
		{
			lock (_locker)
			{
				_targets.Clear();
				Connection.DeleteAll<Target>();
			}
			ValidateLightFilter();
		}

		/// <summary>
		/// physical target deletion is not possible if it is used by any scene program
		/// to keep track of deleted targets, they are marked as deleted (IsDeleted=1) in SQL
		/// the user may restore deleted targets later via targets edit page, the "Deleted" targets list
		/// each "Deleted" target restoration may come across incompatible target lock so such restoration is possible after something will be corrected by user
		/// currently, compatible and existing target could be used to replace the deleted one
		/// anyway, if deleted targets not used in scenes at the moment or not found at bridge, they are physically deleted in database
		/// </summary>
		/// <param name="targets">Targets to be deleted</param>
		public void DeleteTargets(IEnumerable<ITarget> targets)
		{
			// Only scene programs are checked for references. Soft-deleted targets are also
			// deselected and saved with the Deleted type, and the selection-changed handling runs
			// even when no deleted target was selected.
			var markDeleted = new List<ITarget>();
			var realDeleted = new List<ITarget>();

			foreach (var target in targets)
			{
				if (_scenePrograms.Any(sp => sp.SetId == target.Id))
				{
					target.IsDeleted = true;
					target.IsSelected = false;
					markDeleted.Add(target);
				}
				else
				{
					realDeleted.Add(target);
				}
			}

			if (markDeleted.Any())
			{
				UpdateTargets(markDeleted, TargetUpdateType.Deleted);
			}

			if (realDeleted.Any())
			{
				DeleteTargetsImpl(realDeleted);
			}

			ValidateLightFilter();
			OnTargetSelectionChanged();
		}

		/// <summary>
		/// Removes from cache and database with no reference check; callers decide which targets
		/// qualify.
		/// </summary>
		void DeleteTargetsImpl(IEnumerable<ITarget> targets)
		{
			lock (_locker)
			{
				foreach (var target in targets)
				{
					_targets.Remove(target);
					Connection.Delete(target);
				}
			}
		}
		
		/// <summary>
		/// TransactionId rises on each non-null target before all are written; targets may be
		/// enumerated several times, so a lazy query is re-run each time.
		/// </summary>
		public void UpdateTargets(IEnumerable<ITarget> targets, TargetUpdateType type = TargetUpdateType.None)
		{
			foreach (var target in targets)
			{
				if (target != null)
				{
					target.TransactionId++;
				}
			}

			lock (_locker)
			{
				Connection.UpdateAll(targets, true);
			}

			if (type != TargetUpdateType.None)
			{
				TargetsUpdated?.Invoke(targets.ToList(), type);
			}
			if (type == TargetUpdateType.Selection)
			{
				OnTargetSelectionChanged();
			}
		}
		
		public void UpdateTarget(ITarget target, TargetUpdateType type = TargetUpdateType.None)
		{
			UpdateTargets(new[]{target}, type);
		}

		/// <summary>
		/// Clears IsSelected on live targets that had it and saves them with the Selection type.
		/// </summary>
		public void DeselectAllTargets()
		{
			var targets = GetTargets();
			var updated = new List<ITarget>();
			foreach (var target in targets)
			{
				if (target.IsSelected)
				{
					target.IsSelected = false;
					updated.Add(target);
				}
				UpdateTargets(updated, TargetUpdateType.Selection);
			}
		}

		/// <summary>
		/// User clicked at new of selected target
		/// Return old and new targets
		/// </summary>
		/// <param name="target"></param>
		public IEnumerable<ITarget> SelectTarget(ITarget target)
		{
			// All and Tapping targets are exclusive: selecting one clears every other target,
			// while selecting any other type clears All and Tapping. The clicked target is then
			// toggled, so clicking All always ends with All selected, because the loop cleared it
			// first. Example: with All selected, clicking set A clears All and any Tapping targets
			// and selects A.
			if (target == null)
			{
				return Enumerable.Empty<ITarget>();
			}

			var targets = GetTargets();
			var updated = new List<ITarget>();

			if (target.Type == TargetTypes.All ||
				 target.Type == TargetTypes.Tapping)
			{
				foreach (var t in targets)
				{
					t.IsSelected = false;
					if (t != target)
					{
						updated.Add(t);
					}
				}
			}
			else
			{
				var all = targets.FirstOrDefault(t => t.Type == TargetTypes.All);
				if (all != null)
				{
					all.IsSelected = false;
					updated.Add(all);
				}
				foreach (var t in targets.Where(t => t.Type == TargetTypes.Tapping))
				{
					t.IsSelected = false;
					updated.Add(t);
				}
			}

			target.IsSelected = !target.IsSelected;
			updated.Add(target);
			UpdateTargets(updated, TargetUpdateType.Selection);
			return updated;
		}

		/// <summary>
		/// Matches on ProdId only, so a product is excluded whatever its HwRev.
		/// </summary>
		public IEnumerable<Product> ExcludeWithExistingTargets(IEnumerable<Product> products)
		{
			var targets = GetTargets();
			return products.Where(p => !targets.Any(t => t.Type == TargetTypes.Product && t.ProdId == p.Key.ProdId));
		}

		/// <summary>
		/// The handler runs before the observer is refreshed.
		/// </summary>
		void OnTargetSelectionChanged()
		{
			OnTargetSelectionChangedHandler?.Invoke(this, EventArgs.Empty);
			RefreshTargetObserver();
		}
		
		public EventHandler OnTargetSelectionChangedHandler;

		/// <summary>
		/// There can be no targets selected
		/// This method is used to override such behaviour
		/// </summary>
		public void EnsureAllTargetsSelected()
		{
			// Selects the All target only when nothing is selected and an All target exists.
			var targets = GetTargets();
			if (targets.Any(t => t.IsSelected))
			{
				return;
			}
			var all = targets.FirstOrDefault(t => t.Type == TargetTypes.All);
			if (all == null)
			{
				return;
			}
			all.IsSelected = true;
			UpdateTarget(all, TargetUpdateType.Selection);
		}

		/// <summary>
		/// With no live targets the default configuration is returned. CurrentMaster is the limited
		/// highest brightness over all targets when All is selected, otherwise over the selected
		/// ones. When only sets are selected, the preferred master is used instead, and each set's
		/// Submaster becomes its Brightness divided by that master, e.g. 0.4 / 0.5 gives 0.8.
		/// </summary>
		TargetsObserver.Configuration GetTargetObserverConfigAndUpdateSets()
		{
			TargetsObserver.Configuration config = new TargetsObserver.Configuration();
			var targets = GetTargets();
			var any = targets.Any();
			if (!any)
			{
				return config;
			}
			config.MaxProgramBrightness = (float)targets.Max(t => t.ProgramBrightness);
			var selected = targets.Where(t => t.IsSelected);
			if (selected.Any())
			{
				var part = IsAllTargetSelected() ? targets : selected;
				var currentMaster = part.Max(t => t.Brightness);
				config.CurrentMaster = BrightnessConvert.Limit(currentMaster);			
			}
			
			var masterForSubmasters = TargetsObserver.PrefMasterBrightness;

			config.MasterForSubmasters = masterForSubmasters;

			
			if (IsOnlySetTargetsSelected())
			{
				config.CurrentMaster = config.MasterForSubmasters;
				
				// always update targets for normalization when brightness or submaster was changed,
				// some targets may be out of range
				if (masterForSubmasters != 0)
				{
					var updated = new List<ITarget>();
					foreach (var target in GetSetTargets())
					{
						var submaster = (target.Brightness / masterForSubmasters);
						submaster = BrightnessConvert.Limit(submaster);
						// Changes of 0.001 or less are not saved, so small rounding differences
						// cause no writes.
						if (Math.Abs(submaster - target.Submaster) > 0.001)
						{
							target.Submaster = submaster;
							updated.Add(target);
						}
					}
					if (updated.Any())
					{
						// Saved with the None type, so no TargetsUpdated event or further observer
						// refresh follows.
						UpdateTargets(updated);
					}
				}
			}
			
			return config;
		}
		
		public void RefreshTargetObserver()
		{
			TargetsObserver.Refresh(GetTargetObserverConfigAndUpdateSets());
		}
		
		public IEnumerable<ITarget> GetSelectedTargets()
		{
			return FindTargets(t => t.IsSelected);
		}

		/// <summary>
		/// When All is selected, only the All target is returned.
		/// </summary>
		public IEnumerable<ITarget> GetSelectedTargetsForBrightness()
		{
			var selected = GetSelectedTargets();
			if (IsAllTargetSelected())
			{
				selected = selected.Where(target => target.Type == TargetTypes.All);
			}
			return selected;
		}
		
		/// <summary>
		/// When All is selected, every live target is returned instead of just the selected ones.
		/// </summary>
		public IEnumerable<ITarget> GetSelectedTargetsForBrightness2()
		{
			var selected = GetSelectedTargets();
			if (IsAllTargetSelected())
			{
				selected = GetTargets();
			}
			return selected;
		}

		/// <summary>
		/// Changes AutoBeat in memory only and returns the changed targets for the caller to save;
		/// choosing All changes every live target.
		/// </summary>
		public IEnumerable<ITarget> GetAutoBeatTargetsUpdate(ITarget target, bool enabled)
		{
			var targets = GetTargets();
			var updated = new List<ITarget>();

			if (target.Type == TargetTypes.All)
			{
				foreach (var tar in targets)
				{
					tar.AutoBeat = enabled;
					updated.Add(tar);
				}
			}
			else
			{
				target.AutoBeat = enabled;
				updated.Add(target);
			}

			return updated;
		}

		/// <summary>
		/// If any All target has AutoBeat on, only that target set is returned.
		/// </summary>
		public IEnumerable<ITarget> GetAutoBeatTargets()
		{
			var targets = FindTargets(t => t.AutoBeat);
			var allLights = targets.Where(t => t.Type == TargetTypes.All);
			if (allLights.Any())
			{
				return allLights;
			}
			return targets;
		}

		public IEnumerable<ITarget> GetSetTargets()
		{
			return FindTargets(t => t.Type == TargetTypes.Set);
		}

		public List<ITarget> GetSortedSetTargets()
		{
			return GetSetTargets().OrderBy(t => t.Position).ToList();
		}

		public bool IsSetExists(int address)
		{
			return AnyTarget(t => t.Type == TargetTypes.Set && t.SetAddress == address);
		}

		bool IsAllTargetSelected()
		{
			return AnyTarget(t => t.IsSelected && t.Type == TargetTypes.All);
		}

		/// <summary>
		/// All stays selected only when it is the sole selected target; otherwise it is cleared and
		/// saved with the None type, which raises no event.
		/// </summary>
		public void ValidateTargetSelection()
		{
			var selected = GetSelectedTargets();
			var all = selected.FirstOrDefault(t => t.Type == TargetTypes.All);
			if (all == null)
			{
				return;
			}

			if (selected.Count() == 1)
			{
				return; // also true for filtered out sets
			}
			
			all.IsSelected = false;
			UpdateTarget(all);
		}

		/// <summary>
		/// True unless a selected target is All, Product, Tapping or Add, so it is also true when
		/// nothing is selected.
		/// </summary>
		public bool IsOnlySetTargetsSelected()
		{
			return !AnyTarget(t =>
			{
				var isSelected = t.IsSelected;
				if (!isSelected)
				{
					return false;
				}
				switch (t.Type)
				{
					case TargetTypes.All:
					case TargetTypes.Product:
					case TargetTypes.Tapping:
					case TargetTypes.Add:
						return true;
				}
				return false;
			});
		}

		public bool HasAllLightsTarget()
		{
			return AnyTarget(t => t.Type == TargetTypes.All);
		}

		/// <summary>
		/// Soft-deleted targets no scene program references are removed for good; they are
		/// collected first so removal does not disturb the lazy query.
		/// </summary>
		void DeleteUnusedTargets()
		{
			var deletedTargets = GetDeletedTargets();
			var toDelete = new List<ITarget>();
			foreach (var target in deletedTargets)
			{
				if (!FindScenePrograms(sp => sp.SetId == target.Id).Any())
				{
					toDelete.Add(target);
				}
			}
			lock (_locker)
			{
				foreach (var target in toDelete)
				{
					_targets.Remove(target);
					Connection.Delete(target);
				}
			}
		}

		/// <summary>
		/// The light's set addresses are read in ascending order and matched to live targets by
		/// SetAddress. Example: SetAddr [9, 0, 3, 0] gives the name for 3, then 9, joined with ",
		/// ".
		/// </summary>
		public string GetSetNamesString(ILight light)
		{
			var names = new List<string>();
			foreach (int addr in light.SetAddr.OrderBy(a => a))
			{
				if (addr != 0)
				{
					var target = FindTarget(x => x.SetAddress == addr);
					if (target != null)
					{
						names.Add(target.Name);
					}
				}
			}
			return string.Join(", ", names);
		}

		/// <summary>
		/// Returns 1 when there are no live targets.
		/// </summary>
		public float GetTargetsMaxProgramBrightness()
		{
			var max = 1f;
			var targets = GetTargets();
			if (targets.Any())
			{
				max = (float) targets.Max(t => t.ProgramBrightness);
			}
			return max;
		}

		#endregion
	}
}
