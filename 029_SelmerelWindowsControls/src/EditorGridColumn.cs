/*
 * Holds the serializable settings for one EditorGrid column: which member of the edited object it
 * shows, how it is titled, sized, ordered and edited, and where a combo or rule editor gets its
 * data. EditorGrid reads these settings when it builds its grid columns and writes MemberInfo back
 * once it has resolved MemberName.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    [Serializable]
    public class EditorGridColumn
    {
        private string _ComboDataField;
        private string _ComboDisplayField;
        /// <summary>
        /// For combo columns, the list in which ComboDataField supplies the stored values and
        /// ComboDisplayField the shown text.
        /// </summary>
        private object _DataSource;
        private bool _Fixed;
        private string _Format;
        private bool _IncludeAggregateFunctions;
        /// <summary>
        /// Cast to NetInterpreter by EditorGrid when it builds Rule columns.
        /// </summary>
        private IInterpreter _Interpreter;
        private string _MemberName;
        private bool _ReadOnly;
        private Type _RuleReturnType;
        /// <summary>
        /// Compared with a display index by EditorGridColumnList.GetAtDisplayIndex.
        /// </summary>
        private int _Sequence;
        private string _Title;
        private int _Width;

        /// <summary>
        /// Instantiated by EditorGrid for ColumnControlType.Custom, so it must derive from
        /// DataGridViewColumn and have a parameterless constructor.
        /// </summary>
        public Type ColumnCustomControlType;
        public ColumnControlType ControlType;
        /// <summary>
        /// Set by EditorGrid when it resolves MemberName against the edited object type.
        /// </summary>
        public MemberInfo MemberInfo;

        public EditorGridColumn()
        {
        }

        public EditorGridColumn(string title, string memberName)
        {
            Title = title;
            MemberName = memberName;
        }

        public bool ReadOnly
        {
            get => _ReadOnly;
            set => _ReadOnly = value;
        }

        public int Width
        {
            get => _Width;
            set => _Width = value;
        }

        public int Sequence
        {
            get => _Sequence;
            set => _Sequence = value;
        }

        public string Title
        {
            get => _Title;
            set => _Title = value;
        }

        public string MemberName
        {
            get => _MemberName;
            set => _MemberName = value;
        }

        public string Format
        {
            get => _Format;
            set => _Format = value;
        }

        public bool Fixed
        {
            get => _Fixed;
            set => _Fixed = value;
        }

        public object DataSource
        {
            get => _DataSource;
            set => _DataSource = value;
        }

        public string ComboDataField
        {
            get => _ComboDataField;
            set => _ComboDataField = value;
        }

        public string ComboDisplayField
        {
            get => _ComboDisplayField;
            set => _ComboDisplayField = value;
        }

        [Browsable(false)]
        public IInterpreter Interpreter
        {
            get => _Interpreter;
            set => _Interpreter = value;
        }

        public bool IncludeAggregateFunctions
        {
            get => _IncludeAggregateFunctions;
            set => _IncludeAggregateFunctions = value;
        }

        public Type RuleReturnType
        {
            get => _RuleReturnType;
            set => _RuleReturnType = value;
        }
    }
}
