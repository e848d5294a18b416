/*
 * Wraps an LlmConfiguration model for editing, exposing its provider, model and name as bindable
 * properties. Provider choices come from the LlmType's own provider list when it has one, or else
 * from a loaded LLMConfigurations set. Choosing a provider refills the existing SupportedModels
 * collection in place, so the same bound collection stays in use while its contents change.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

public class LlmConfigurationViewModel : ViewModelBase
{
	private readonly LLMConfigurations _availableConfigurations;
	
	/// <summary>
	/// Builds a new user-defined configuration with no LlmType and loads the provider set itself,
	/// so provider choices always come from that loaded set.
	/// </summary>
	public LlmConfigurationViewModel()
	{
		_availableConfigurations = new LLMConfigurations().Load();
		Model = new LlmConfiguration
		{
			IsSystemDefined = false
		};
		
		Type = null;
		InitializeProperties();
	}

	public LlmConfigurationViewModel(LlmConfiguration config, LlmType type, LLMConfigurations availableConfigs)
	{
		Model = config;
		Type = type;
		_availableConfigurations = availableConfigs;
		// The configuration counts as system-defined exactly when a type is passed.
		Model.IsSystemDefined = type != null;
		InitializeProperties();
	}

	private void InitializeProperties()
	{
		SupportedProviders = GetSupportedProviders();
		// Starts empty; UpdateSupportedModels fills it only once a provider is chosen.
		SupportedModels = [];
	}

	private ObservableCollection<string> GetSupportedProviders()
	{
		// A type with at least one provider limits the choices to those; a null type or an empty
		// list falls back to every loaded provider name.
		if (Type?.SupportedProviders?.Any() == true)
		{
			return new ObservableCollection<string>(Type.SupportedProviders);
		}

		return new ObservableCollection<string>(_availableConfigurations.Providers.Select(p => p.Name));
	}
	
	public LlmConfiguration Model { get; }
	public LlmType Type { get; }
	public ObservableCollection<string>? SupportedProviders { get; private set; }
	public ObservableCollection<string>? SupportedModels { get; private set; }

	public string? SelectedProvider
	{
		get => Model.SelectedProvider!;
		set
		{
			var prevValue = SelectedProvider;
			Model.SelectedProvider = value;
			// The model list is rebuilt before the change notification, so anything reacting to
			// the notification sees models for the new provider.
			UpdateSupportedModels(value);
			OnPropertyChanged(prevValue, Model.SelectedProvider);
		}
	}
	
	private void UpdateSupportedModels(string? providerName)
	{
		SupportedModels?.Clear();

		// A null or unknown provider name matches nothing and leaves the model list empty.
		var provider = _availableConfigurations.Providers.FirstOrDefault(p => p.Name == providerName);

		if (provider != null)
		{
			foreach (var model in provider.Models)
			{
				SupportedModels?.Add(model.Name);
			}
		}
	}

	public string? SelectedModel
	{
		get => Model.SelectedModel!;
		set
		{
			var prevValue = SelectedModel;
			Model.SelectedModel = value;
			OnPropertyChanged(prevValue, Model.SelectedModel);
		}
	}
	
	public string? Name
	{
		get => Model.Name;
		set
		{
			var prevValue = Model.Name;
			Model.Name = value;
			OnPropertyChanged(prevValue, Model.Name);
		}
	}
}
