using System;
using System.Linq;
using JaldaLin.Pages;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class SceneTargetsListView : ListView
    {
        private readonly ScenePage _page;
        private readonly IProgram _program;

        /// <summary>
        /// Null whenever ItemsSource has not been set or holds another element type, so
        /// SelectedItems is null until ReloadData has run.
        /// </summary>
        private System.Collections.Generic.IEnumerable<SceneTargetCellViewModel>? Items => ItemsSource as System.Collections.Generic.IEnumerable<SceneTargetCellViewModel>;

        public System.Collections.Generic.IEnumerable<SceneTargetCellViewModel> SelectedItems => Items?.Where(t => t.IsSelected)!;

        public System.Collections.Generic.IEnumerable<ITarget> SelectedTargets => SelectedItems.Select(t => t.Target);

        /// <summary>
        /// RecycleElementAndDataTemplate reuses cells, so each SceneTargetCell must take all its
        /// state from its binding context, not from fields set once.
        /// </summary>
        public SceneTargetsListView(ScenePage page, IProgram program) : base(ListViewCachingStrategy.RecycleElementAndDataTemplate)
        {
            _page = page;
            _program = program;

            Margin = new Thickness(0, 1, 0, 0);
            BackgroundColor = Colors.Transparent;
            HasUnevenRows = true;
            IsGroupingEnabled = false;
            SeparatorColor = Colors.Black;
            // Built-in selection is off; the view models' IsSelected flags hold the scene's
            // selection instead.
            SelectionMode = ListViewSelectionMode.None;

            ItemTemplate = new DataTemplate(() => new ViewCell { View = new SceneTargetCell() });
        }

        /// <summary>
        ///     Reloads cell data from DataService.
        /// </summary>
        public void ReloadData()
        {
            // The source is cleared first so the list drops its old cells before the rebuilt view
            // models are attached.
            ItemsSource = null;

            // Get list of lights
            var activeLights = DataService.Instance.FindTargets(x => x.Type == TargetTypes.Set);
            var deleteLights = DataService.Instance.GetDeletedTargets(); // only existing scenes can have deleted targets.
            // Deleted targets are appended after the active sets, so they still show and keep
            // their selection when an existing scene refers to them.
            var viewModels = activeLights.Concat(deleteLights).Select(target => new SceneTargetCellViewModel(this, target)).ToList();

            var selectedIds = new System.Collections.Generic.List<Selection> { };

            // New scene, get all targets from recent lighting.
            if (_program.Id == 0)
            {
                // A new scene (Id 0) starts from sets selected in recent lighting; LastProgram
                // > 0 limits it to ones already used by a program, and none have a submaster.
                selectedIds = DataService.Instance.FindTargets(x => x.IsSelected && x.Type == TargetTypes.Set && x.LastProgram > 0)
                    .Select(x => new Selection { TargetId = x.Id, HasSubmaster = false }).ToList();
            }
            // Existing scene, get lights have associated with program.
            else
            {
                // An existing scene takes its selection and submaster flag from its stored scene
                // programs, matched by SetId.
                selectedIds = DataService.Instance.GetScenePrograms(_program).Select(x => new Selection { TargetId = x.SetId, HasSubmaster = x.HasSubmaster }).ToList();
            }

            // Find which lights are selected in the scene.
            foreach (var vm in viewModels)
            {
                // If a target id appears more than once, only the first entry's submaster flag is
                // used.
                var target = selectedIds.FirstOrDefault(s => s.TargetId == vm.Target.Id);
                if (target != null)
                {
                    vm.IsSelected = true;
                    vm.IsBrightnessSelected = target.HasSubmaster;
                }
            }

            ItemsSource = viewModels;
        }

        /// <summary>
        /// Pairs a target id with its submaster flag while matching stored selection to cells.
        /// </summary>
        class Selection
        {
            public int TargetId;
            public bool HasSubmaster;
        }

        /// <summary>
        /// Called when a cell's selection changes, so the page can re-check whether the scene may
        /// be accepted.
        /// </summary>
        public void OnSelectionChanged()
        {
            _page.ValidateAcceptButton();
        }
    }
}
