/*
 * Shows the LLM configurations of the current instance in two grids, system-defined and
 * user-defined, and copies user edits back into that list. RefreshView first adds the system
 * entries from the loaded configuration catalogue. It then rebuilds both collections while
 * _modifiedByRefresh is set, so the collection-changed handler ignores those rebuild events.
 * Afterwards, a row added to the user grid gets a generated name and its model is appended to the
 * list, and removed rows have their models removed. Handlers are attached in the constructor,
 * dropped on Unloaded and attached again on Loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public partial class LlmConfigurationControlWPF : BaseControl_WPF
{
    /// <summary>
    /// Set only while RefreshView rebuilds the grids, so its Clear and Add calls are not copied
    /// back into the configuration list.
    /// </summary>
    private bool _modifiedByRefresh;
    private readonly LLMConfigurations _availableConfigurations;
    
    /// <summary>
    /// Null when the current instance is not an LlmConfigurationList, and the handlers below then
    /// return without changing anything.
    /// </summary>
    private LlmConfigurationList LLMConfigurationList => CurrentInstance as LlmConfigurationList;
    public ObservableCollection<LlmConfigurationViewModel> SystemLlmConfigs { get; } = [];
    public ObservableCollection<LlmConfigurationViewModel> UserLlmConfigs { get; } = [];

    public LlmConfigurationControlWPF()
    {
        InitializeComponent();
        // Loaded once per control; on failure an error is shown and a newly constructed catalogue
        // is used, so the constructor does not throw.
        _availableConfigurations = LoadAvailableConfigurations();
        SetItemsSource();
        SubscribeEvents();
        // Unsubscribing before subscribing keeps a repeated Loaded from attaching each handler a
        // second time.
        Loaded += (s, e) => { UnsubscribeEvents(); SubscribeEvents(); };
    }

    private LLMConfigurations LoadAvailableConfigurations()
    {
        try
        {
            return new LLMConfigurations().Load();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex, $"Error loading LLM configurations: {ex.Message}");
            return new LLMConfigurations();
        }
    }

    #region Event Handlers

    private void SetItemsSource()
    {
        systemLlmGrid.ItemsSource = SystemLlmConfigs;
        userLlmGrid.ItemsSource = UserLlmConfigs;
    }

    private void SubscribeEvents()
    {
        UserLlmConfigs.CollectionChanged += UserLlmConfigs_CollectionChanged;
        Unloaded += OnUnloaded;
    }
    
    private void UnsubscribeEvents()
    {
        UserLlmConfigs.CollectionChanged -= UserLlmConfigs_CollectionChanged;
        Unloaded -= OnUnloaded;
    }
    
    /// <summary>
    /// Handlers are removed on unload and added again on a later Loaded.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        UnsubscribeEvents();
    }
    
    private void UserLlmConfigs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (_modifiedByRefresh)
        {
            return;
        }
        
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                ProcessAddition(sender, e);
                break;
            case NotifyCollectionChangedAction.Remove:
                ProcessRemoval(e);
                break;
        }
    }
    
    private void ProcessAddition(object sender, NotifyCollectionChangedEventArgs e)
    {
        // The added row is taken as the last item of the sender collection rather than from
        // e.NewItems, which matches it when grid rows are appended at the end.
        if (!TryGetLastAddedConfiguration(sender, e, out var newConfig) || newConfig == null)
        {
            return;
        }
        
        if (LLMConfigurationList == null)
        {
            return;
        }

        // The name is generated while the new row is already in UserLlmConfigs, so the search
        // skips names used by every existing row.
        newConfig.Name = GenerateUniqueName();
        LLMConfigurationList.Add(newConfig.Model);
    }
    
    private bool TryGetLastAddedConfiguration(object sender, NotifyCollectionChangedEventArgs e, out LlmConfigurationViewModel config)
    {
        config = null;
        
        if (e.NewItems == null)
        {
            return false;
        }
        
        if (sender is IEnumerable<LlmConfigurationViewModel> configurations)
        {
            config = configurations.LastOrDefault();
        }
        
        return config != null;
    }
    
    private void ProcessRemoval(NotifyCollectionChangedEventArgs e)
    {
        if (LLMConfigurationList == null)
        {
            return;
        }
        
        var removedConfigurations = GetRemovedConfigurations(e);
        foreach (var config in removedConfigurations)
        {
            LLMConfigurationList.Remove(config.Model);
        }
    }
    
    private IEnumerable<LlmConfigurationViewModel> GetRemovedConfigurations(NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems == null)
        {
            yield break;
        }
        
        foreach (var oldItem in e.OldItems)
        {
            if (oldItem is LlmConfigurationViewModel viewModel)
            {
                yield return viewModel;
            }
        }
    }
    
    /// <summary>
    /// Tries "CustomLlm", then "CustomLlm1", "CustomLlm2" and so on until no user row has that
    /// name. For example, with CustomLlm and CustomLlm1 taken, suffix runs 0, 1, 2 and the result
    /// is CustomLlm2.
    /// </summary>
    private string GenerateUniqueName()
    {
        string name;
        var baseName = "CustomLlm";
        var suffix = 0;
        
        do
        {
            name = suffix == 0 ? baseName : $"{baseName}{suffix}";
            suffix++;
        }
        while (UserLlmConfigs.Any(c => c.Name == name));
        
        return name;
    }

    #endregion

    #region Data Loading Implementation

    protected override void RefreshView()
    {
        _modifiedByRefresh = true;
        
        try
        {
            if (LLMConfigurationList == null)
            {
                return;
            }

            // System entries are added to the list before the grids are cleared and refilled, so
            // the rebuilt system grid includes them.
            InitializeSystemLlms();
            ClearGrids();
            PopulateGrids();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex, $"Error refreshing view: {ex.Message}");
        }
        finally
        {
            // Runs after the early return and after an exception too, so later user edits are
            // handled again.
            _modifiedByRefresh = false;
        }
    }
    
    private void InitializeSystemLlms()
    {
        if (LLMConfigurationList == null)
        {
            return;
        }
        
        LLMConfigurationList.InitializeSystemLlms(_availableConfigurations);
    }
    
    private void ClearGrids()
    {
        SystemLlmConfigs.Clear();
        UserLlmConfigs.Clear();
    }

    private void PopulateGrids()
    {
        if (LLMConfigurationList == null)
        {
            return;
        }
        
        var defaultProvider = GetDefaultProviderName();
        
        foreach (LlmConfiguration config in LLMConfigurationList)
        {
            // Only system-defined entries look up a catalogue type by matching name; user entries
            // and unmatched names get a null type.
            var type = config.IsSystemDefined 
                ? _availableConfigurations.LlmTypes.FirstOrDefault(t => t.Name == config.Name) 
                : null;
            
            var viewModel = CreateViewModel(config, type);
            SetViewModelProperties(viewModel, config, defaultProvider);
            AddViewModelToGrid(viewModel, config.IsSystemDefined);
        }
    }
    
    private string GetDefaultProviderName()
    {
        return _availableConfigurations.Providers.FirstOrDefault()?.Name ?? string.Empty;
    }
    
    private void SetViewModelProperties(LlmConfigurationViewModel vm, LlmConfiguration config, string defaultProvider)
    {
        // A null, empty or whitespace provider falls back to the first catalogue provider, or to
        // an empty string when the catalogue has none.
        vm.SelectedProvider = string.IsNullOrWhiteSpace(config.SelectedProvider) 
            ? defaultProvider 
            : config.SelectedProvider;

        vm.SelectedModel = config.SelectedModel;
    }
    
    private void AddViewModelToGrid(LlmConfigurationViewModel vm, bool isSystemDefined)
    {
        if (isSystemDefined)
        {
            SystemLlmConfigs.Add(vm);
        }
        else
        {
            UserLlmConfigs.Add(vm);
        }
    }

    private LlmConfigurationViewModel CreateViewModel(LlmConfiguration config, LlmType type)
    {
        return new LlmConfigurationViewModel(config, type, _availableConfigurations);
    }

    #endregion
}
