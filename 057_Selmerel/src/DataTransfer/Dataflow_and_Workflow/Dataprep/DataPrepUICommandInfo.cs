/*
 * Holds one ATL script command of a data-prep editor, together with its display state and the
 * dataset and variable context it runs against. Each property setter stores a new value and raises
 * PropertyChanged only when the value differs from the old one. Setting CommandText reparses the
 * text with AtlScriptParser and stores the first parsed command in Command, which raises its own
 * change. Equality depends on the text and CommandIndex, and an index of -1 marks a null instance
 * that never compares equal. Dispose and the finalizer clear the context references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep
{
	public class DataPrepUICommandInfo : IDisposable, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler? PropertyChanged;

		/// <summary>
		/// When propertyName is omitted, the compiler fills it with the caller's member name; the
		/// setters below pass nameof explicitly.
		/// </summary>
		protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName!));
		}

		/// <summary>
		/// Of the public properties, only CommandText, IsSelected, IsCollapsed and CommandIndex
		/// lack [XmlIgnore], so those are the ones XmlSerializer writes; it does not read private
		/// fields.
		/// </summary>
		[XmlIgnore]
		private string? _commandText;

		[XmlIgnore]
		private AtlDatasetInfo? _dataset = new AtlDatasetInfo();

		[XmlIgnore]
		private IEnumerable<AtlDatasetInfo>? _namedDatasets = Enumerable.Empty<AtlDatasetInfo>();

		[XmlIgnore]
		private AtlMetaObject? _variables = new AtlMetaObject();

		private int _commandIndex;

		[XmlIgnore]
		private bool _isSelected;

		/// <summary>
		/// New instances start collapsed, but the copy constructor defaults to expanded when it is
		/// given null.
		/// </summary>
		[XmlIgnore]
		private bool _isCollapsed = true;

		/// <summary>
		/// Starts as a null command, so the Command getter parses the text on first access.
		/// </summary>
		[XmlIgnore]
		private AtlCommand? _command = new AtlNullCommand();

        /// <summary>
        /// Default instance constructor. Initializes a new instance.
        /// </summary>
        public DataPrepUICommandInfo()
        {
        }

        /// <summary>
        /// Creates a copy instance of the concerning <see cref="DataPrepUICommandInfo"/>.
        /// </summary>
        /// <param name="dataPrepUiCommandInfo">The referencing command info.</param>
        public DataPrepUICommandInfo(DataPrepUICommandInfo dataPrepUiCommandInfo)
        {
	        // CommandText is assigned first, so its setter parses against the default context, and
	        // the Command assignment below then replaces that result with the source's command. A
	        // null source leaves the text null, the context null, the index at -1 and IsCollapsed
	        // false.
	        CommandText = dataPrepUiCommandInfo?.CommandText;
	        Dataset = dataPrepUiCommandInfo?.Dataset;
	        Variables = dataPrepUiCommandInfo?.Variables;
	        NamedDatasets = dataPrepUiCommandInfo?.NamedDatasets;
	        CommandIndex = dataPrepUiCommandInfo?.CommandIndex ?? -1;
	        // Reading the source's Command can itself parse the source's text if that source held
	        // only a null command.
	        Command = dataPrepUiCommandInfo?.Command ?? new AtlNullCommand();
	        IsCollapsed = dataPrepUiCommandInfo?.IsCollapsed ?? false;
	        IsSelected = dataPrepUiCommandInfo?.IsSelected ?? false;
        }

        public DataPrepUICommandInfo(AtlCommandInfo atlCommandInfo)
        {
	        // CommandText stays null, so Command reports a null command until text is set; a null
	        // argument keeps the default context.
	        InitializeCommandInfoProperties(atlCommandInfo);
        }

        private void InitializeCommandInfoProperties(AtlCommandInfo atlCommandInfo)
        {
	        if (atlCommandInfo == null) return;
	        Dataset = atlCommandInfo.Dataset;
	        NamedDatasets = atlCommandInfo.NamedDatasets;
	        Variables = atlCommandInfo.Variables;
        }

        /// <summary>
        /// Gets or sets the default data set of an <see cref="AtlCommandInfo"/>.
        /// </summary>
        [XmlIgnore]
        public AtlDatasetInfo? Dataset
        {
	        get => _dataset;
	        set
	        {
		        if (_dataset != value)
		        {
			        _dataset = value;
			        OnPropertyChanged(nameof(Dataset));
		        }
	        }
        }

        /// <summary>
        /// Gets or sets the named datasets referenced in this <see cref="AtlCommand"/>.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<AtlDatasetInfo>? NamedDatasets
        {
	        get => _namedDatasets;
	        set
	        {
		        // object.Equals is true for the same reference or when both are null, and
		        // otherwise defers to the instance's own Equals.
		        if (Equals(_namedDatasets, value))
		        {
			        return;
		        }

		        _namedDatasets = value;
		        OnPropertyChanged(nameof(NamedDatasets));
	        }
        }
        
        /// <summary>
        /// Gets or sets the variables referenced in this <see cref="AtlCommand"/>.
        /// </summary>
        [XmlIgnore]
        public AtlMetaObject? Variables
        {
	        get => _variables;
	        set
	        {
		        if (_variables != value)
		        {
			        _variables = value;
			        OnPropertyChanged(nameof(Variables));
		        }
	        }
        }
        
        /// <summary>
        /// A shared instance with empty text and index -1, so IsNullCommandInfo is true for it
        /// while its default context objects stay set. GetNullCommandInfo instead returns a fresh
        /// instance with the context cleared.
        /// </summary>
        [XmlIgnore]
        public static readonly DataPrepUICommandInfo Null = new()
        {
	        CommandText = string.Empty,
	        CommandIndex = -1,
        };
        
        public static DataPrepUICommandInfo GetNullCommandInfo()
		{
		    return new DataPrepUICommandInfo
		    {
			    Dataset = null,
			    NamedDatasets = null,
			    Variables = null,
			    CommandText = string.Empty,
			    CommandIndex = -1,
			    Command = new AtlNullCommand(),
			    IsSelected = false,
			    IsCollapsed = true
		    };
		}

        /// <summary>
        /// Gets or sets the ATL Script to be interpreted.
        /// </summary>
        public string? CommandText
        {
            get 
            { 
                return _commandText;
            }
            set
            {
                // Order matters: listeners see the CommandText change before UpdateCommand
                // replaces Command and raises its own change.
                if (_commandText != value)
                {
                    _commandText = value;
                    OnPropertyChanged(nameof(CommandText));
                    UpdateCommand();
                }
            }
        }

		/// <summary>
		/// Gets or sets a boolean flag to indicate whether this <see cref="DataPrepUICommandInfo"/>
		/// is selected.
		/// </summary>
		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				if (_isSelected == value)
				{
					return;
				}
	
				_isSelected = value;
				OnPropertyChanged(nameof(IsSelected));
			}
		}

        /// <summary>
        /// Gets or sets a boolean flag to indicate whether this <see cref="DataPrepUICommandInfo"/>
        /// is collapsed.
        /// </summary>
        public bool IsCollapsed
        {
	        get => _isCollapsed;
	        set
	        {
		        if (_isCollapsed == value)
		        {
			        return;
		        }

		        _isCollapsed = value;
		        OnPropertyChanged(nameof(IsCollapsed));
	        }
        }
        
        public int CommandIndex
        {
	        get => _commandIndex;
	        set
	        {
		        if (_commandIndex != value)
		        {
			        _commandIndex = value;
			        OnPropertyChanged(nameof(CommandIndex));
		        }
	        }
        }
        
        [XmlIgnore]
        public AtlCommand? Command
        {
	        get
	        {
		        // Blank text yields a fresh AtlNullCommand on every read without touching
		        // _command, so a previously parsed command is not returned once the text is
		        // blanked.
		        if (IsCommandTextEmpty())
		        {
			        return new AtlNullCommand();
		        }
                
		        // A real parsed command is cached. Only a null command triggers a reparse, and
		        // that reparse repeats on every read for as long as the text parses to no command.
		        if (_command is not AtlNullCommand)
		        {
			        return _command;
		        }
                
		        UpdateCommand();
		        return _command;
	        }
	        set
	        {
		        if (_command != value)
		        {
			        _command = value;
			        OnPropertyChanged(nameof(Command));
		        }
	        }
        }

        /// <summary>
        /// Gets the ATL command name.
        /// </summary>
        [XmlIgnore]
        public string CommandName
        {
	        get
	        {
		        // Reads the field rather than the Command getter, so it returns the name of the
		        // last stored command without parsing; blank text gives an empty string.
		        return !IsCommandTextEmpty() ? _command!.CommandName : string.Empty;
	        }
        }

        /// <summary>
        /// Updates the ATL command.
        /// </summary>
        private void UpdateCommand()
        {
            // Only the first command of the script is kept, and an empty or commandless script
            // becomes an AtlNullCommand. Missing variables are replaced by an empty AtlMetaObject
            // before the AtlCommandInfo is built, and its Command is then stored through the
            // setter.
            var parser = new AtlScriptParser(CommandText ?? string.Empty);
            var script = parser.ParseScript();
            var command = script.Commands.FirstOrDefault();

            var nullCommand =  new AtlNullCommand();

            var atlCommand = command ?? nullCommand;
            var variables = Variables ?? new AtlMetaObject();
            var atlCommandInfo = new AtlCommandInfo(atlCommand, Dataset, NamedDatasets, variables);

            Command = atlCommandInfo.Command;
        }

        /// <summary>
        /// Checks whether the ATL Script is empty.
        /// </summary>
        /// <returns>True if empty; false otherwise.</returns>
        private bool IsCommandTextEmpty()
        {
            // True for null, empty and whitespace-only text, such as "  ".
            return string.IsNullOrEmpty(CommandText) || string.IsNullOrWhiteSpace(CommandText);
        }
        
        /// <summary>
        /// Checks for the null DataPrepUiCommandInfo
        /// </summary>
        public bool IsNullCommandInfo()
        {
            //CommandIndex > -1 ensures that it's not a zeroth Add Command
            return IsCommandTextEmpty() && CommandIndex == -1;
        }
        
        public DataPrepTransaction BuildDataPrepTransaction(
	        DataPrepUICommandInfo beforeCommandInfo,
	        DataPrepActionType actionType,
	        string description)
        {
	        // Current refers to this instance rather than a snapshot, so later edits to it are
	        // visible through the transaction; UniqueId is left at its default.
	        var dataPrepTransaction = new DataPrepTransaction
	        {
		        Description = description,
		        UniqueId = default,
		        Before = beforeCommandInfo,
		        Current = this,
		        ActionType = actionType
	        };

	        return dataPrepTransaction;
        }
        
        public override bool Equals(object? obj)
        {
            if (obj is not DataPrepUICommandInfo item)
                return false;

            // Null text is compared as empty. With CommandIndex -1 the result is false, even when
            // obj is this same instance.
            var atlCommandText = (CommandText ?? string.Empty).AsSpan();

            var commandsMatch = DoCommandsMatch(atlCommandText, CommandIndex, item);

            return commandsMatch;
        }

        public override int GetHashCode()
        {
	        // The hash uses only the fields that Equals compares: text and index.
	        return HashCode.Combine(_commandText ?? string.Empty, CommandIndex);
        }
        
        private static bool DoCommandsMatch(ReadOnlySpan<char> atlCommandText, int commandIndex, DataPrepUICommandInfo item)
        {
	        if (commandIndex == -1)
		        return false;
	        // Example: text "filter" at index 2 equals another instance with text "filter" at
	        // index 2, but "Filter" differs because the comparison is ordinal. Null or empty text
	        // on the other side never matches.
	        ReadOnlySpan<char> itemText = item.CommandText.AsSpan();

	        bool commandsMatch = !itemText.IsEmpty &&
	                             item.CommandIndex == commandIndex &&
	                             itemText.Equals(atlCommandText, StringComparison.Ordinal);

	        return commandsMatch;
        }
        
        public override string ToString()
        {
	        // Reading Command here can parse CommandText as a side effect.
	        return $"DataPrepUICommandInfo: CommandText='{CommandText}', CommandIndex={CommandIndex}, " +
	               $"CommandName='{CommandName}', Command='{Command}'.";
        }

        private void ReleaseUnmanagedResources()
		{
			// Each assignment raises PropertyChanged only if the value was not already null.
			Dataset = null;
			NamedDatasets = null;
			Variables = null;
			
		}

		public void Dispose()
		{
			ReleaseUnmanagedResources();
			// Suppressing finalization after the clearing keeps the finalizer from clearing a
			// second time.
			GC.SuppressFinalize(this);
		}

		~DataPrepUICommandInfo()
		{
			ReleaseUnmanagedResources();
		}
	}
}
