/*
 * Holds the design-time settings of a time series smoothing step and turns them into a
 * TimeSeriesSmoothingTransformationProcessor at run time. Each layout field gets a smoothing
 * settings object, stored in FieldSmoothingProperties under the field name. KeyHeaderMapping links
 * each field header to that name, so settings can follow a field when it is renamed. When the
 * designer reports a change, ActionModified calls BuildFieldProperties, which either builds the
 * settings from scratch or compares names and adds, moves or drops entries. Verify checks the
 * field count, the time variable and the data types. CustomKeyValuePair is the settable pair type
 * that both lists use.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("Time Series Smoothing")]
    public class DataflowItemDataTimeSeriesSmoothing : DataflowItemDataAnalytics, ISupportsScope, INeedsTimeSeriesVariable, ISupportsUniqueHeaders, ISupportsVisualization, ISupportsHTMLRendering
    {
        /// <summary>
        /// Starts with an empty layout and empty lists, so later lookups can query them without
        /// null checks.
        /// </summary>
        public DataflowItemDataTimeSeriesSmoothing()
        {
            Layout                  = new RecordLayout();
            FieldSmoothingProperties = new List<CustomKeyValuePair<string, TimeSeriesSmoothingProperties>>();
            KeyHeaderMapping        = new List<CustomKeyValuePair<string, string>>();
        }

        /// <summary>
        /// Zero-based position of the time variable among the inbound fields, as last set by
        /// GetModifiedLayout.
        /// </summary>
        public int Tindex { get; set; }
        public TimeFrequency TimeFrequencyType { get; set; }
        public TimeFrequency AggregateFrequencyType { get; set; }
        public TimeSeriesAggregateType AggregateType { get; set; }
        public IMetaObject InboundRawMeta => Layout;

        public bool SavePlotCheckBox { get; set; }
        public bool SortInput { get; set; }
        public double ConfidenceLevelLower = 85;
        public double ConfidenceLevelUpper = 95;
        public bool EnableConfidenceLevel = true;

        /// <summary>
        /// XmlSerializer skips this list, so errors gathered for each field are not saved with the
        /// document.
        /// </summary>
        [XmlIgnore]
        public List<TimeSeriesErrorMessage> FieldErrorMessages = new();

        public int OutofSamplePeriodCount = 1;

        private bool _FittedAndForecastValues;

        public bool FittedAndForecastValues
        {
            // Fitted and forecast output is always reported off when HasSimpleMovingAveragesOnly
            // is true, whatever value was stored.
            get
            {
                if (HasSimpleMovingAveragesOnly) return false;
                return _FittedAndForecastValues;
            }
            set => _FittedAndForecastValues = value;
        }

        public bool HasSimpleMovingAveragesOnly
        {
            // An empty list counts as all simple moving averages, because All returns true on an
            // empty sequence.
            get
            {
                if (FieldSmoothingProperties.All(x =>
                        x.Value.SmoothingMethodType == SmoothingMethod.SimpleMovingAverage))
                    return true;

                // Check if exactly one element has SmoothingMethodType != SimpleMovingAverage
                if (FieldSmoothingProperties.Where(x =>
                        x.Value.SmoothingMethodType != SmoothingMethod.SimpleMovingAverage).Count() == 1)
                {
                    // Exactly one field uses another method. The result is true only if that field
                    // is the time variable, so a non-SMA setting on the time column alone does not
                    // count. Example: Date (Naive, time variable) with Sales (SMA) gives true.
                    var element = FieldSmoothingProperties
                        .Where(x => x.Value.SmoothingMethodType != SmoothingMethod.SimpleMovingAverage)
                        .Select(x => x.Key).FirstOrDefault();

                    var @field = Layout.Fields[element, true];

                    return @field.IsTimeVariable;
                }

                return false;
            }
        }


        public bool AdvanceDiagnostics;
        public List<CustomKeyValuePair<string, TimeSeriesSmoothingProperties>> FieldSmoothingProperties;
        public bool FittedAndResidualValues;
        public List<CustomKeyValuePair<string, string>> KeyHeaderMapping;
        public bool ParameterValues;
        
        public override FieldPropertyTypes[] SupportedFieldProperties => new[] { FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.IsTimeVariable, FieldPropertyTypes.TimeSeriesNullTreatment, FieldPropertyTypes.Calculation };
        public override bool SupportsTreeLayout => false;
        public override bool IsBlocking => true;

        #region Forecast config

        public bool HasTimeVariable { get; set; } = true;

        #endregion

        public ActionMetaTransform InboundTransform { get; set; } = new ActionMetaTransform();

        private StatsPreviewType _PreviewType;
        public StatsPreviewType previewType 
        { 
            get{ return _PreviewType; }
            // Changing the preview type rebuilds MetaBuilder at once, so the item's metadata
            // follows the new preview.
            set { _PreviewType = value; MetaBuilder = MetaBuilderBase.GetMetaBuilder(this); }
        }


        /// <summary>
        /// Gives every layout field a NaiveForecast entry. A header mapping is recorded only when
        /// the entry is new, so an existing entry keeps its old mapping.
        /// </summary>
        public void BuildFields()
        {
            foreach (var field in Layout.Fields)
            {
                var success = AddField(field.Name);
                if (success)
                    AddKeyMapping(field.Header, field.Name);
            }
        }

        /// <summary>
        /// Looks up by exact, case-sensitive key match and returns null when the key has no entry.
        /// </summary>
        public TimeSeriesSmoothingProperties GetProperty(string key)
        {
            return FieldSmoothingProperties.Where(x => x.Key.Equals(key))
                .Select(x => x.Value)
                .FirstOrDefault();
        }

        public bool HasProperty(string key)
        {
            return FieldSmoothingProperties.Select(x => x.Key).Contains(key);
        }

        public TimeSeriesSmoothingProperties[] GetPropertyByMethod(SmoothingMethod methodType)
        {
            return FieldSmoothingProperties.Where(x => x.Value.SmoothingMethodType.Equals(methodType))
                .Select(x => x.Value).ToArray();
        }

        /// <summary>
        /// Finds the field name that owns a given settings object by calling its Equals. Returns an
        /// empty string for a null argument and null when nothing matches.
        /// </summary>
        public string GetKey(TimeSeriesSmoothingProperties property)
        {
            var key = string.Empty;

            // Return empty value if the passed property is null
            if (property is null)
                return key;

            key = FieldSmoothingProperties.Where(x => x.Value.Equals(property))
                .Select(x => x.Key).FirstOrDefault();

            return key;
        }

        /// <summary>
        /// Switches a field to another smoothing method by replacing its settings with a fresh
        /// object of the matching type. Only the null treatment carries over.
        /// </summary>
        public TimeSeriesSmoothingProperties SetProperty(string key, SmoothingMethod smoothingMethodType)
        {
            var entry = FieldSmoothingProperties.Where(x => x.Key.Equals(key))
                .FirstOrDefault();

            // FirstOrDefault on a struct list returns a pair with null Key and Value when nothing
            // matches, so comparing with default detects a missing key and the method returns
            // null.
            if (!entry.Equals(default(CustomKeyValuePair<string, TimeSeriesSmoothingProperties>)))
            {
                var smoothingProperty = GetSmoothingProperty(smoothingMethodType);

                var newEntry = new CustomKeyValuePair<string, TimeSeriesSmoothingProperties>
                {
                    Key = entry.Key,
                    Value = smoothingProperty
                };

                newEntry.Value.NullTreatType = entry.Value.NullTreatType;

                // The entry is written back at the same index, so the field keeps its place in the
                // list.
                var index = FieldSmoothingProperties.IndexOf(entry);
                FieldSmoothingProperties[index] = newEntry;
                return FieldSmoothingProperties[index].Value;
            }

            return null;
        }

        /// <summary>
        /// Copies selectedProperty onto every mapped field except the one named key. Fields without
        /// a header mapping are left alone.
        /// </summary>
        public void SetPropertyToAll(string key, TimeSeriesSmoothingProperties selectedProperty)
        {
            var type = selectedProperty.GetType();

            foreach (var headerMapping in KeyHeaderMapping)
            {
                if (headerMapping.Value.Equals(key)) continue;
                // Each field gets a new instance of the same runtime type, filled by Clone, so no
                // two fields share one settings object. The type needs a parameterless
                // constructor.
                dynamic property = Activator.CreateInstance(type);
                ((TimeSeriesSmoothingProperties)property).Clone(selectedProperty);
                // Removing before adding is needed because AddField ignores keys that already
                // exist. As a side effect, the field moves to the end of the list.
                RemoveField(headerMapping.Value);
                AddField(headerMapping.Value, property);
            }
        }

        /// <summary>
        /// The key must already have an entry, since GetProperty returns null for unknown keys.
        /// </summary>
        public void SetNullTreatment(string key, NullTreatment type)
        {
            var property = GetProperty(key);
            property.NullTreatType = type;
        }

        /// <summary>
        /// Adds a fresh settings object of the given method, NaiveForecast unless stated. Returns
        /// false and changes nothing if the key already exists.
        /// </summary>
        public bool AddField(string key, SmoothingMethod smoothingMethodType = SmoothingMethod.NaiveForecast)
        {
            var res = FieldSmoothingProperties.Select(x => x.Key).Contains(key);

            if (!res)
            {
                var smoothingProperty = GetSmoothingProperty(smoothingMethodType);

                var property = new CustomKeyValuePair<string, TimeSeriesSmoothingProperties>
                {
                    Key = key,
                    Value = smoothingProperty
                };

                FieldSmoothingProperties.Add(property);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the given settings object itself, not a copy. Returns false if the key already
        /// exists.
        /// </summary>
        public bool AddField(string key, TimeSeriesSmoothingProperties property)
        {
            var res = FieldSmoothingProperties.Select(x => x.Key).Contains(key);

            if (!res)
            {
                var smoothingProperty = new CustomKeyValuePair<string, TimeSeriesSmoothingProperties>
                {
                    Key = key,
                    Value = property
                };

                FieldSmoothingProperties.Add(smoothingProperty);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Records the header-to-name link only when the header is new, so an old link must be
        /// removed first to change it, as UpdateKeyMapping does.
        /// </summary>
        private void AddKeyMapping(string header, string name)
        {
            var res = KeyHeaderMapping.Select(x => x.Key).Contains(header);
            if (!res)
            {
                var mapping = new CustomKeyValuePair<string, string>
                {
                    Key = header,
                    Value = name
                };

                KeyHeaderMapping.Add(mapping);
            }
        }

        /// <summary>
        /// Removes the first entry whose key equals key.
        /// </summary>
        public void RemoveField(string key)
        {
            var entry = FieldSmoothingProperties.Where(x => x.Key.Equals(key))
                .FirstOrDefault();

            if (!entry.Equals(default(KeyValuePair<string, TimeSeriesSmoothingProperties>)))
                FieldSmoothingProperties.Remove(entry);
        }

        private void RemoveKeyMapping(string key)
        {
            var entry = KeyHeaderMapping.Where(x => x.Key.Equals(key))
                .FirstOrDefault();

            if (!entry.Equals(default(KeyValuePair<string, string>)))
                KeyHeaderMapping.Remove(entry);
        }

        /// <summary>
        /// Compares layout names and property keys without regard to order. Example: layout [b, a]
        /// and keys [a, b] give true. Duplicates count, so [a, a] does not equal [a].
        /// </summary>
        public bool CompareFields()
        {
            var layoutNames = Layout.Fields.GetNames().Select(x => x).ToList();

            var propertyNames = FieldSmoothingProperties.Select(x => x.Key).ToList();

            if (layoutNames.Count == 0 && propertyNames.Count == 0)
                return true;

            return layoutNames.OrderBy(e => e).SequenceEqual(propertyNames.OrderBy(e => e));
        }

        /// <summary>
        /// Chooses the sync steps from the two counts. If the layout has fewer fields, it deletes.
        /// If it has more, it adds. With equal counts a field may have been renamed, so it adds,
        /// then deletes.
        /// </summary>
        public void ReassignProperties()
        {
            if (Layout.Fields.Count < FieldSmoothingProperties.Count)
            {
                PerformFieldDeletion();
            }
            else if (Layout.Fields.Count > FieldSmoothingProperties.Count)
            {
                PerformFieldAddition();
            }
            else
            {
                // Rename example: header Sales was named Amount and is now named Revenue. Addition
                // finds Revenue missing and the header Sales mapped, so it moves Amount's settings
                // to Revenue. Deletion then finds nothing left to do.
                PerformFieldAddition();
                PerformFieldDeletion();
            }
        }

        private void PerformFieldAddition()
        {
            // Only layout fields without an entry are handled. A known header means a rename, so
            // settings move. An unknown header gets new defaults.
            foreach (var field in Layout.Fields)
            {
                var exists = FieldSmoothingProperties.Select(x => x.Key)
                    .Contains(field.Name);

                if (exists) continue;

                var fieldHeader = field.Header;
                var fieldName = field.Name;

                var isHeaderMatch = KeyHeaderMapping.Select(x => x.Key).Contains(fieldHeader);

                if (isHeaderMatch)
                {
                    ReplaceFieldAndUpdateMapping(fieldHeader, fieldName);
                }
                else
                {
                    AddFieldAndUpdateMapping(fieldHeader, fieldName);
                }
            }
        }


        private void PerformFieldDeletion()
        {
            // The loop runs over the result of XmlConverter.CloneObject, not over KeyHeaderMapping
            // itself. The loop body removes and re-adds mapping entries, and changing a List while
            // foreach walks it throws.
            var clonedKeyHeaderMapping = XmlConverter.CloneObject(KeyHeaderMapping);

            foreach (var keyMapping in clonedKeyHeaderMapping)
            {
                var fieldHeader = keyMapping.Key;
                var fieldName = keyMapping.Value;

                var isLayoutContainsHeader = LayoutContainsHeader(fieldHeader);

                // If the header is gone from the layout, the field was removed, so both its
                // settings and its mapping go.
                if (!isLayoutContainsHeader)
                {
                    RemoveFieldAndMapping(fieldHeader, fieldName);
                }
                else
                {
                    var isLayoutContainsName = Layout.Fields.GetNames().Select(x => x).Contains(fieldName);

                    // If the header is still present but its stored name is not, the field was
                    // renamed. The settings move to the name the layout now uses for that header.
                    if (!isLayoutContainsName)
                    {
                        var name = GetFieldNameFromHeader(fieldHeader);
                        ReplaceFieldAndUpdateMapping(fieldHeader, name);
                    }
                }
            }
        }

        private void AddFieldAndUpdateMapping(string fieldHeader, string fieldName)
        {
            AddField(fieldName);
            AddKeyMapping(fieldHeader, fieldName);
        }

        /// <summary>
        /// Looks up the old name through the header, then moves the settings and the mapping to
        /// fieldName. Callers call it only for headers already in the mapping.
        /// </summary>
        private void ReplaceFieldAndUpdateMapping(string fieldHeader, string fieldName)
        {
            var propertyKey = KeyHeaderMapping.Where(x => x.Key.Equals(fieldHeader))
                .FirstOrDefault()
                .Value;
            
            ReplaceFieldProperties(propertyKey, fieldName);
            UpdateKeyMapping(fieldHeader, fieldName);
        }

        /// <summary>
        /// Keeps the existing settings object under a new key, moving it to the end of the list. If
        /// newKey already has an entry, AddField keeps that one and the moved settings are dropped.
        /// </summary>
        private void ReplaceFieldProperties(string oldKey, string newKey)
        {
            var smoothingProp = FieldSmoothingProperties
                .Where(x => x.Key.Equals(oldKey))
                .FirstOrDefault()
                .Value;

            RemoveField(oldKey);
            AddField(newKey, smoothingProp);
        }

        private void UpdateKeyMapping(string fieldHeader, string fieldName)
        {
            RemoveKeyMapping(fieldHeader);
            AddKeyMapping(fieldHeader, fieldName);
        }

        private void RemoveFieldAndMapping(string header, string name)
        {
            RemoveField(name);
            RemoveKeyMapping(header);
        }

        /// <summary>
        /// Exact, case-sensitive header match against the current layout.
        /// </summary>
        public bool LayoutContainsHeader(string key)
        {
            foreach (var field in Layout.Fields)
            {
                if (field.Header.Equals(key))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the name of the first field with this header, or an empty string when none
        /// matches.
        /// </summary>
        public string GetFieldNameFromHeader(string header)
        {
            var name = string.Empty;
            foreach (var field in Layout.Fields)
            {
                if (field.Header.Equals(header))
                {
                    name = field.Name;
                    break;
                }
            }

            return name;
        }

        /// <summary>
        /// Maps each method to its settings class. Any other enum value throws
        /// NotImplementedException.
        /// </summary>
        private TimeSeriesSmoothingProperties GetSmoothingProperty(SmoothingMethod smoothingMethodType)
        {
            TimeSeriesSmoothingProperties smoothingProperty;
            
            switch (smoothingMethodType)
            {
                case SmoothingMethod.SimpleMovingAverage:
                    smoothingProperty = new SimpleMovingAverageProperties();
                    break;
                case SmoothingMethod.NaiveForecast:
                    smoothingProperty = new NaiveForecastingProperties();
                    break;
                case SmoothingMethod.SingleExponentialSmoothing:
                    smoothingProperty = new SingleExponentialSmoothingProperties();
                    break;
                case SmoothingMethod.DoubleExponentialSmoothing:
                    smoothingProperty = new DoubleExponentialSmoothingProperties();
                    break;
                case SmoothingMethod.HoltWintersSmoothing:
                    smoothingProperty = new HoltWintersSmoothingProperties();
                    break;
                default:
                    throw new NotImplementedException();
            }

            return smoothingProperty;
        }

        public override void ActionModified(DesignerContext context)
        {
            // The base handling runs first, and then the smoothing settings are synced to the
            // updated layout.
            base.ActionModified(context);
            BuildFieldProperties();
        }

        public void BuildFieldProperties()
        {
            // An empty layout clears both lists. An empty settings list is built from scratch.
            // Otherwise the existing settings are checked and reassigned only where names differ.
            if (Layout.Fields.Count == 0)
            {
                FieldSmoothingProperties.Clear();
                KeyHeaderMapping.Clear();
            }
            else
            {
                if (FieldSmoothingProperties.Count == 0)
                {
                    BuildFields();
                }
                else
                {
                    VerifyFieldProperties();
                }
            }
        }

        public void VerifyFieldProperties()
        {
            if (!CompareFields())
                ReassignProperties();
        }

        /// <summary>
        /// Copies each layout field's null treatment into its settings. Every layout field must
        /// already have an entry, so run it after the sync.
        /// </summary>
        public void AssignNullTreatment()
        {
            foreach (var field in Layout.Fields)
                SetNullTreatment(field.Name, field.TimeSeriesNullTreatment);
        }

        public bool IsTimeVariableSet()
        {
            return GetTimeVariableField() != null;
        }

        /// <summary>
        /// An empty or null message from CheckForNumeric means the fields are valid.
        /// </summary>
        private bool ValidateForecastDatatype(out string message)
        {
            message = CheckForNumeric(Layout, GetTimeVariableField());

            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Returns the first field flagged as the time variable, or null if no field is flagged.
        /// </summary>
        private RecordField GetTimeVariableField()
        {
            foreach (var field in Layout.Fields)
            {
                if (field.IsTimeVariable)
                    return (RecordField)field;
            }

            return null;
        }

        public override bool CanAddElement(string objectPath)
        {
            // Elements may be added only on the inbound side, and only if the base also allows it.
            return IsInboundPath(objectPath) && base.CanAddElement(objectPath);
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            return GetSingleInputMultiOutputPathUsage(path);
        }

        /// <summary>
        /// Copies the inbound fields in order and makes the time variable Real. Example: [Date
        /// (time), Sales] gives Date as Real and Tindex 0. If no field is flagged, Tindex keeps its
        /// old value. If several are flagged, the last one wins.
        /// </summary>
        public override DelimitedLayout GetModifiedLayout(BaseLayout layout)
        {
            var newLayout = new DelimitedLayout();
            int counter = 0;
            foreach (RecordField o in layout.Meta.Elements)
            {
                if (o.IsTimeVariable)
                {
                    newLayout.AddField(o.Name, DataType.Real, null);
                    Tindex = counter;
                }
                else
                {
                    newLayout.AddField(o.Name, o.DataType, null);
                }

                counter++;
            }
            return newLayout;
        }

        protected override IMetaElement AddElement(BaseLayout layout, IMetaElement template, string prefix = null)
        {
            BaseField field = this.CreateField(template);

            if (field == null)
                return null;

            // String fields get a fixed length of 100, both as the field length and as the maximum
            // used when building the layout.
            if (field.DataType == DataType.String)
            {
                field.DataType = DataType.String;
                field.Length = field.MaxFieldLengthInLayoutBuilding = 100;
            }

            string name = prefix == null ? field.Name : prefix + field.Name;

            // The name is made unique within the given layout. The header is made unique against
            // this item's own Layout, starting from the prefixed source name.
            field.Name = layout.GetUniqueName(name);
            field.Header = GetUniqueHeader(name);

            layout.Fields.Add(field);

            return field;
        }

        /// <summary>
        /// Adds _1, _2 and so on until no field in Layout has the header. Example: with Sales and
        /// Sales_1 taken, it returns Sales_2.
        /// </summary>
        private string GetUniqueHeader(string memberName)
        {
            var header = memberName;
            int counter = 1;

            bool exists;

            do
            {
                exists = false;
                foreach (var field in Layout.Fields)
                {
                    var h = field.Header;
                    if (h.Equals(header))
                    {
                        exists = true;
                        break;
                    }
                }

                if (exists)
                {
                    header = String.Format("{0}_{1}", memberName, counter++);
                }
            } while (exists);

            return header;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new TimeSeriesSmoothingTransformationProcessor(context, this);
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // If the base checks already recorded messages for this item's Name, the item is not
            // checked further.
            if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
                return;

            // At least two fields are needed: the time variable and at least one series to smooth.
            if (Layout.Fields.Count < 2)
                verifier.AddError(name, Localizable.Messages.TimeSeriesSmoothingMapFieldToForecasting.Text);

            if (!IsTimeVariableSet())
                verifier.AddError(name, Localizable.Messages.IsTimeVariableNotSet.Text);

            // Each failed check adds its own error, so several problems can be reported at once.
            string message;
            if (!ValidateTimeVariableDatatype(out message))
                verifier.AddError(name, message);

            if (!ValidateForecastDatatype(out message))
                verifier.AddError(name, message);

            
        }

        /// <summary>
        /// Plot settings, and where and with which extension the rendered plot is saved. The
        /// default extension is HTML.
        /// </summary>
        public PlotPropertiesBase PlotProperties { set; get; } = new LineProperties();
        
        public string TempFilePath { get; set; } = string.Empty;

        public string FileExtension { get; set; } = ".html";

        public FilePath SavePlotPath { get; set; } = new FilePath();

    }

    /// <summary>
    /// A mutable pair with public get/set properties, which XmlSerializer can write and read,
    /// unlike the read-only KeyValuePair. As a struct it compares by Key and Value, which IndexOf,
    /// Remove and the default checks above rely on.
    /// </summary>
    [Serializable]
    public struct CustomKeyValuePair<K, V>
    {
        public K Key { get; set; }
        public V Value { get; set; }
    }


    /// <summary>
    /// One error for one field: the message, the field and the smoothing method as text.
    /// </summary>
    public class TimeSeriesErrorMessage
    {
        public string Message { get; set; }
        public string Field { get; set; }
        public string SmoothingMethodType { get; set; }
    }

}
