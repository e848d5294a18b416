/*
 * Holds a layout's fields in order and keeps two lookups beside the list, one from name to field
 * and one from name to position. Add, insert, set, swap and removal renumber each field's Index to
 * its list position and update those lookups, which IndexOf, Contains and the name indexer read
 * instead of scanning. Duplicate names are rejected on the way in by checking the owning layout's
 * field list. Verify reports duplicate names as errors and duplicate headers as warnings. When the
 * owning layout raises a field-modified event, the lookups are rebuilt from the current field
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    [Serializable]
    public class LayoutFieldList : CollectionBase, IVerifiable, IMetaElementList
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public BaseLayout Layout { get; set; }

        /// <summary>
        /// to pass the layout with it's fields while instantiating new LayoutFieldList
        /// </summary>        
        public LayoutFieldList() { }
        /// <summary>
        /// Subscribes to the layout's change event so that renamed fields are re-keyed. The
        /// parameterless constructor leaves Layout null, and Clone uses that constructor.
        /// </summary>
        public LayoutFieldList(BaseLayout layout)
        {
            Layout = layout;
            Layout.LayoutModified += Layout_LayoutModified;
        }

        [XmlIgnore]
        public List<int> KeyFieldIndexes
        {
            get
            {
                if (_KeyFieldIndexes != null)
                {
                    return _KeyFieldIndexes;
                }

                lock (this) // synchronize to make sure that the list is built on one thread only
                {
                    if (_KeyFieldIndexes != null) return _KeyFieldIndexes;
                    var keyFields = new List<int>();
                    for (var i = 0; i < Count; i++)
                    {
                        if (this[i].IsPrimaryKey)
                        {
                            keyFields.Add(i);
                        }
                    }

                    return _KeyFieldIndexes = keyFields;
                }
            }
        }

        /// <summary>
        /// Maps each field name to its field, using the default case-sensitive comparer. This is
        /// why the case-insensitive indexer scans the list instead.
        /// </summary>
        private readonly Dictionary<string, BaseField> _NameHash = new();

        #region Indexers
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<int> _KeyFieldIndexes;
        /// <summary>
        /// Maps each name to its position. A Hashtable returns null for a missing key, which
        /// IndexOf turns into -1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable _IndexHash = new();
        public BaseField this[int index]
        {
            get => (BaseField)List[index];

            // The duplicate check runs only when the name changes, and it checks the owning
            // layout's list. AdjustHashTables then rebuilds both lookups from the new contents,
            // dropping the replaced field's name.
            set
            {
                if (value != null && this[index].Name != value.Name)
                {
                    CheckForDuplicate(value);
                }

                List[index] = value;
                SetIndexes();
                AdjustHashTables();
            }
        }

        /// <summary>
        /// The case-insensitive path scans every field and returns null when nothing matches. The
        /// default case-sensitive path throws TransferException for a missing name.
        /// </summary>
        public BaseField this[string name, bool isCaseSensitive = true]
        {
            get
            {
                if (!isCaseSensitive)
                {
                    return List
                        .Cast<BaseField>()
                        .FirstOrDefault(item => JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(item.Name, name) == 0);
                }

                if (!_NameHash.ContainsKey(name))
                {
                    throw new TransferException(string.Format(Localizable.Messages.FieldP0DoesNotExist.Text, name));
                }

                BaseField baseField = _NameHash[name];
                return baseField;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Duplicate names are always checked. Headers are checked only with a layout verification
        /// context whose item data is absent or reports support for unique headers. Each field then
        /// verifies itself, passing its own Index.
        /// </summary>
        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            VerifyUniqueNames(context, contextIndex, ContextType.SourceRecord);

            if (context is LayoutVerificationContext layout && IsEligibleForVerification(layout))
            {
                VerifyUniqueHeaders(context, contextIndex, contextType);
            }

            foreach (BaseField field in this)
            {
                field.Verify(context, field.Index, contextType);
            }
        }

        private bool IsEligibleForVerification(LayoutVerificationContext layout)
        {
            if (layout.ItemData is null)
            {
                return true;
            }

            return (layout.ItemData as DataflowItemDataWithLayout)?.ISupportUniqueHeaders ?? false;
        }

        /// <summary>
        /// Walks backwards so that each RemoveAt does not shift fields that have not been tested
        /// yet.
        /// </summary>
        public void RemoveAll(Func<BaseField, bool> filter)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                BaseField field = this[i];

                if (filter.Invoke(field))
                {
                    RemoveAt(i);
                }
            }
        }

        public BaseField[] ToArray()
        {
            BaseField[] arr = new BaseField[Count];

            for (int i = 0; i < Count; i++)
            {
                arr[i] = this[i];
            }
            return arr;
        }

        /// <summary>
        /// Throws for an unknown name through the indexer, and also when the new name already
        /// exists, so renaming "A" to "A" throws. Both lookups are rebuilt after the field's name
        /// changes.
        /// </summary>
        public void Rename(string name, string newName)
        {
            BaseField field = this[name];
            if (Contains(newName))
            {
                throw new TransferException(string.Format(Localizable.Messages.UnableToRenameFieldP0ToP1_AFieldWithNewNameAlreadyExists.Text, name, newName));
            }

            field.Name = newName;
            AdjustHashTables();
        }

        public List<string> GetNames()
        {
			return this.Cast<BaseField>().Select(fld => fld.Name).ToList();
        }

        public List<string> GetHeaders()
        {
            return this.Cast<BaseField>().Select(fld => fld.Header).ToList();
        }
        #endregion
        #region Overrides
        /// <summary>
        /// OnRemove has already dropped the lookup entries, so this only renumbers. Removing index
        /// 1 from [A, B, C] leaves C with Index 1.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            SetIndexes();
            base.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// Unlike TryRemove, an unknown name throws TransferException here.
        /// </summary>
        public void Remove(string fieldName)
        {
            var idx = IndexOf(fieldName);
            
            if (idx < 0)
            {
                throw new TransferException(string.Format(Localizable.Messages.FieldP0NotFoundInTheLayout.Text, fieldName));
            }
            
            RemoveAt(idx);
        }

        /// <summary>
        /// OnClear has already emptied the lookups, so this rebuilds them from the now-empty list.
        /// </summary>
        protected override void OnClearComplete()
        {
            AdjustHashTables();
            base.OnClearComplete();
        }

        /// <summary>
        /// Only FieldModified events trigger a rebuild, which picks up fields renamed outside
        /// Rename.
        /// </summary>
        private void Layout_LayoutModified(object sender, LayoutModifiedEventArgs args)
        {
            if (args.ModificationType == ModificationType.FieldModified)
            {
                AdjustHashTables();
            }
        }

        private void AdjustHashTables()
        {
            _NameHash.Clear();
            _IndexHash.Clear();
            foreach (BaseField fld in List)
            {
                _NameHash.Add(fld.Name, fld);
                _IndexHash.Add(fld.Name, fld.Index);
            }
        }

        /// <summary>
        /// Drops the lookup entries by name while the field is still in the list.
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            _NameHash.Remove(this[index].Name);
            _IndexHash.Remove(this[index].Name);
        }

        protected override void OnClear()
        {
            base.OnClear();
            _NameHash.Clear();
            _IndexHash.Clear();
        }
        #endregion
        #region Misc

        /// <summary>
        /// foreach over the list gives the fields typed.
        /// </summary>
        public new IEnumerator<BaseField> GetEnumerator()
        {
            foreach (var item in List)
                yield return (BaseField)item;
        }

        /// <summary>
        /// Each field goes through Add, so a duplicate name stops the loop, and the fields before
        /// it stay added.
        /// </summary>
        public void AddRange(IEnumerable<BaseField> fields)
        {
            foreach (BaseField field in fields)
            {
                Add(field);
            }
        }

        public void ForEach(Action<BaseField> action)
        {
            foreach (BaseField field in List.Cast<BaseField>())
            {
                action(field);
            }
        }

        /// <summary>
        /// The order is: check the name against the owning layout, append, record both lookups,
        /// attach the layout, then renumber. With no layout the check is skipped, and the
        /// dictionary Add is what rejects a repeated name.
        /// </summary>
        public int Add(BaseField field)
        {
            CheckForDuplicate(field);
            
            int result = List.Add(field);
            
            _NameHash.Add(field.Name, field);
            _IndexHash.Add(field.Name, result);
            field.Layout = Layout;
            
            SetIndexes();
            
            return result;
        }

        /// <summary>
        /// The position is recorded as given. SetIndexes then corrects every field that the insert
        /// shifted.
        /// </summary>
        public void Insert(int index, BaseField field)
        {
            CheckForDuplicate(field);
            
            List.Insert(index, field);
            
            _NameHash.Add(field.Name, field);
            _IndexHash.Add(field.Name, index);
            
            SetIndexes();
        }

        /// <summary>
        /// Only the positions change, so the name lookup stays valid and SetIndexes updates the
        /// stored positions.
        /// </summary>
        public void Swap(int index1, int index2)
        {
            BaseField firstItem = this[index1];
            List[index1] = this[index2];
            List[index2] = firstItem;
            SetIndexes();
        }

        /// <summary>
        /// A target that is out of range becomes Count - 1, measured before the removal. With five
        /// fields, MoveField(0, 9) targets 4, which is the end of the four remaining fields, so the
        /// field ends up last.
        /// </summary>
        public void MoveField(int currentIndex, int newIndex)
        {
            int newIdx = newIndex < 0 || newIndex >= Count ? Count - 1 : newIndex;
            BaseField field = this[currentIndex];
            RemoveAt(currentIndex);
            Insert(newIdx, field);
        }

        /// <summary>
        /// Requires Layout to be set. The error message includes the position of the existing
        /// field.
        /// </summary>
        public void CheckForDuplicate(string name)
        {
            var idx = Layout.Fields.IndexOf(name);
            if (idx < 0) return;

            throw new SettingVerificationException(
                        string.Format(Localizable.Messages.FieldNameP0AlreadyExistsInTheLayoutAtSequenceP1.Text, name, idx));
        }

        /// <summary>
        /// Skips the check when there is no layout, no field or no name.
        /// </summary>
        private void CheckForDuplicate(BaseField newField)
        {
            if (Layout == null || newField == null || string.IsNullOrEmpty(newField.Name)) return;

            var existingFieldIndex = Layout.Fields.IndexOf(newField.Name);
            if (existingFieldIndex < 0) return;

            throw new SettingVerificationException(
                string.Format(Localizable.Messages.CannotRename_AMemberWithNameP0AlreadyExists.Text, newField.Name));
        }

        /// <summary>
        /// Sets Index to the list position, then copies the new positions into the position lookup
        /// for every field in the name lookup.
        /// </summary>
        private void SetIndexes()
        {
            for (var idx = 0; idx < Count; idx++)
                this[idx].Index = idx;

            foreach (var field in _NameHash.Values)
                _IndexHash[field.Name] = field.Index;
        }

        /// <summary>
        /// Keyed by name, each repeat after the first occurrence of a name adds one error.
        /// </summary>
        private void VerifyUniqueNames(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            var list = new Hashtable();
            foreach (BaseField item in this)
            {
                if (list[item.Name] != null)
                {
                    var msg = string.Format(Localizable.Messages.DuplicateFieldNameP0.Text, item.Name);
                    var vm = new VerificationMessage(msg, item.Name, item.Index, contextType);
                    context.Errors.Add(vm);
                }
                else
                {
                    list[item.Name] = item;
                }
            }
        }

        /// <summary>
        /// Fields with a null or empty header are ignored, and repeats are reported as warnings,
        /// not errors.
        /// </summary>
        private void VerifyUniqueHeaders(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            var list = new Hashtable();
            foreach (var item in this.Cast<BaseField>().Where(field => !string.IsNullOrEmpty(field.Header)))
            {
                if (list[item.Header] != null)
                {
                    var msg = string.Format(Localizable.Messages.DuplicateFieldHeaderP0.Text, item.Header);
                    var vm = new VerificationMessage(msg, item.Name, item.Index, contextType)
                    {
                        MessageType = MessageType.Warning
                    };
                    context.Warnings.Add(vm);
                }
                else
                {
                    list[item.Header] = item;
                }
            }
        }

        /// <summary>
        /// Each field is copied through FieldFactory.CreateField. The new list has no Layout, so
        /// the copies get a null Layout and the duplicate check is skipped while filling.
        /// </summary>
        public LayoutFieldList Clone()
        {
            var fieldList = new LayoutFieldList();
            fieldList.Fill(this);
            return fieldList;
        }

        internal void Fill(LayoutFieldList obj)
        {
            foreach (BaseField field in obj)
            {
                Add(FieldFactory.CreateField(field));
            }
        }

        /// <summary>
        /// Runs only for a database layout whose provider disallows several LONG columns. Every
        /// field is treated as a column, and more than one column with the type name exactly "LONG"
        /// adds a single error.
        /// </summary>
        public void VerifyLayout(VerificationContext context)
        {
            if (Count <= 0)
            {
                return;
            }

            //verifies if multiple columns with type LONG are allowed or not
            if (Layout is DbLayout db)
            {
                IDbProvider provider = db.DbInfo.GetProvider();

                if (!provider.SupportMultipleLongTypes)
                {
                    int count = this.Cast<IColumn>().Where(col => col.DbDataTypeName != null && col.DbDataTypeName.Equals("LONG")).Count();

                    if (count > 1)
                    {
                        context.Messages.Add(new VerificationError(string.Format(Localizable.Messages
                            .MultipleColumnsWithDBTypeLONGIsNotAllowedP0.Text,
                            provider.Name)));
                    }
                }
            }
        }

        public int IndexOf(string name)
        {
            var result = _IndexHash[name];
            return result == null ? -1 : Convert.ToInt32(result);
        }

        public bool Contains(string name)
        {
            int idx = IndexOf(name);
            return idx != -1;
        }

        public bool TryGet(string name, out BaseField field)
        {
            int index = IndexOf(name);
            if (index < 0)
            {
                field = null;
                return false;
            }

            field = this[index];
            return true;
        }

        /// <summary>
        /// Prefers the named field when its UniqueId matches the id. Otherwise it takes any field
        /// with that id, and failing both it falls back to the named field even if the ids differ.
        /// </summary>
        public bool TryGet(string name, Guid id, out BaseField result)
        {
            int idx = -1;
            if (!string.IsNullOrWhiteSpace(name))
            {
                idx = IndexOf(name);
                if (idx >= 0)
                {
                    BaseField field = this[idx];
                    if (field.UniqueId == id)
                    {
                        result = field;
                        return true;
                    }
                }
            }

            result = List.Cast<BaseField>().FirstOrDefault(item => item.UniqueId == id) ?? (idx >= 0 ? this[idx] : null);
            return result != null;
        }

        /// <summary>
        /// A non-database layout compares names through the position lookup. A database layout
        /// compares ColumnName case-insensitively.
        /// </summary>
        public bool ContainsInDbColumn(string name)
        {
            if (!(Layout is DbLayout))
                return Contains(name);

            foreach (DbLayoutField field in Layout.Fields)
            {
                bool isEqual = string.Compare(field.ColumnName, name, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) == 0;

                if (isEqual)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false for an empty or unknown name instead of throwing.
        /// </summary>
        public bool TryRemove(string name)
        {
            var result = false;
            if (!string.IsNullOrEmpty(name) && Contains(name))
            {
                Remove(name);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Treats every field of the layout as a database field, so it is meant for database
        /// layouts only.
        /// </summary>
        public bool ContainsInDbColumn(string name, out BaseField field)
        {
            foreach (DbLayoutField dbField in Layout.Fields)
            {
                var isEqual = string.Compare(dbField.ColumnName, name, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) == 0;
                if (isEqual)
                {
                    field = dbField;
                    return true;
                }
            }
            field = null;
            return false;
        }

        /// <summary>
        /// Compares field names case-insensitively by scanning, rather than using the
        /// case-sensitive lookups.
        /// </summary>
        public bool ContainsInColumn(string name, out BaseField field)
        {
            foreach (BaseField baseField in Layout.Fields)
            {
                var isEqual = string.Compare(baseField.Name, name, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) == 0;
                if (isEqual)
                {
                    field = baseField;
                    return true;
                }
            }
            field = null;
            return false;
        }
        #endregion

        #region IMetaElementList Members

        IMetaElement IMetaElementList.this[string name] => this[name];

        #endregion
    }
}
