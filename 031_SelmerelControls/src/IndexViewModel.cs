/*
 * Wraps index data for binding: IndexColumnViewModel over an IndexColumn, IncludeColumnViewModel
 * over a plain name, IndexViewModel over an Index. Each setter compares the new value with the
 * stored one, returns if equal, otherwise writes it to the wrapped object and raises
 * PropertyChanged. Because writes go straight to the wrapped objects, edits made through the view
 * models change the Index and IndexColumn instances passed in.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Index = Selmerel.Core.Index;

namespace Selmerel.Controls
{
    /// <summary>
    /// The parameterless constructor wraps a fresh IndexColumn; the other wraps and edits the given
    /// instance.
    /// </summary>
    public class IndexColumnViewModel : INotifyPropertyChanged
    {
        private readonly IndexColumn _indexColumn;
        public IndexColumnViewModel()
        {
            _indexColumn = new IndexColumn();
        }
        public IndexColumnViewModel(IndexColumn column)
        {
            _indexColumn = column;
        }

        public string Name
        {
            get => _indexColumn.Name;
            set
            {
                // Equal values return early so bound controls get no redundant notification.
                if (_indexColumn.Name == value) return;
                _indexColumn.Name = value;
                OnPropertyChanged();
            }
        }
        public bool IsDescending
        {
            get => _indexColumn.IsDescending;
            set
            {
                if (_indexColumn.IsDescending == value) return;
                _indexColumn.IsDescending = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raised with the property name; CallerMemberName fills it from the setter that calls
        /// OnPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Compares with the type's default equality comparer, assigns, notifies and reports
        /// whether the value changed. Example: field 5 set to 5 returns false and raises no event;
        /// set to 6 stores 6, notifies and returns true.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }

    public class IncludeColumnViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Private auto-property holding the name in this object itself; the parameterless
        /// constructor starts it as an empty string.
        /// </summary>
        string _name { get; set; }
        public IncludeColumnViewModel(string column)
        {
            _name = column;
        }
        public IncludeColumnViewModel()
        {
            _name = string.Empty;
        }
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;
                _name = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }

    public class IndexViewModel : INotifyPropertyChanged
    {
        private Index _index;
        public IndexViewModel(Index index)
        {
            _index = index;
        }

        public string Name
        {
            // A null index name reads as empty, but the setter compares the raw name, so assigning
            // "" to a null name stores "" and notifies.
            get => _index.Name ?? string.Empty;
            set
            {
                if (_index.Name == value)
                    return;
                _index.Name = value;
                OnPropertyChanged(nameof(Name));
            }

        }

        /// <summary>
        /// Compared by reference: assigning the same list raises nothing, and adding or removing
        /// columns inside the list never notifies.
        /// </summary>
        public List<string> IncludeColumns
        {
            get => _index.IncludeColumns;
            set
            {
                if (_index.IncludeColumns == value) return;
                _index.IncludeColumns = value;
                OnPropertyChanged(nameof(IncludeColumns));
            }

        }

        public bool IsUnique
        {
            get => _index.IsUnique;
            set
            {
                if (_index.IsUnique == value) return;
                _index.IsUnique = value;
                OnPropertyChanged(nameof(IsUnique));
            }

        }

        public bool IsUniqueConstraint
        {
            get => _index.IsUniqueConstraint;
            set
            {
                if (_index.IsUniqueConstraint == value) return;
                _index.IsUniqueConstraint = value;
                OnPropertyChanged(nameof(IsUniqueConstraint));
            }

        }

        public bool IsPrimaryKeyConstraint
        {
            get => _index.IsPrimaryKeyConstraint;
            set
            {
                if (_index.IsPrimaryKeyConstraint == value) return;
                _index.IsPrimaryKeyConstraint = value;
                OnPropertyChanged(nameof(IsPrimaryKeyConstraint));
            }

        }

        public bool IsClustered
        {
            get => _index.IsClustered;
            set
            {
                if (_index.IsClustered == value) return;
                _index.IsClustered = value;
                OnPropertyChanged(nameof(IsClustered));
            }

        }

        public bool IsColumnStore
        {
            get => _index.IsColumnStore;
            set
            {
                if (_index.IsColumnStore == value) return;
                _index.IsColumnStore = value;
                OnPropertyChanged(nameof(IsColumnStore));
            }

        }
        /// <summary>
        /// Returns the same text as Name, with null shown as empty.
        /// </summary>
        public override string ToString() => _index.Name ?? string.Empty;

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Setters pass names explicitly with nameof, since this overload has no CallerMemberName.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
