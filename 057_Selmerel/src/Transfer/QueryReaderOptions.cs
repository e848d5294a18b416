/*
 * Holds the settings for reading through a query: QBE elements, a where clause, the data model
 * source and path, database info and incremental-read values. The copy constructor reads only from
 * another QueryReaderOptions. It copies just the QBE list, as a new list, the where clause, the
 * incremental field name and the last read value. Setting DataModelPathResolved to a path with a
 * non-empty UNC form switches DataModelSource to UseSpecified.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    public class QueryReaderOptions : ReaderOptions
    {
        public DataModelSource DataModelSource { get; set; } = DataModelSource.UseSpecified;

        public QbeElementList QbeElements { get; set; } = new();

        private SharedResourceFilePath _DataModelPathResolved = new();

        public QueryReaderOptions()
        {
        }

        public QueryReaderOptions(ReaderOptions source)
            : base(source)
        {
            if (source is not QueryReaderOptions opts)
            {
                return;
            }
            QbeElements = new QbeElementList(opts.QbeElements);
            WhereClause = opts.WhereClause;
            IncrementalTransferFieldName = opts.IncrementalTransferFieldName;
            LastIncrementalReadFieldValue = opts.LastIncrementalReadFieldValue;
        }

        public CdcInfo CdcInfo { get; set; }

        public IncrementalReadStrategy IncrementalReadStrategy { get; set; }

        public bool PerformFullLoad { get; set; }

        public string IncrementalTransferFieldName { get; set; }

        public object LastIncrementalReadFieldValue { get; set; }

        public SharedResourceFilePath DataModelPathResolved
        {
            get => _DataModelPathResolved;
            set
            {
                _DataModelPathResolved = value;
                if (value is { UncPath: not (null or "") })
                {
                    DataModelSource = DataModelSource.UseSpecified;
                }
            }
        }

        public bool OverrideDataModelDbInfo { get; set; }

        public DatabaseInfo DbInfo { get; set; }

        [XmlAttribute]
        public string WhereClause { get; set; }

        public override void Clear()
        {
            base.Clear();
            // The QBE list is emptied in place, so anything else holding this same list sees it
            // cleared too.
            QbeElements.Clear();
            WhereClause = string.Empty;
        }
    }
}
