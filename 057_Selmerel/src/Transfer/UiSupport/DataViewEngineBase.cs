/*
 * Holds the state all data view engines share: a copy of the transfer setting, the current view
 * type persisted in that setting's custom properties, run timing, trace items and progress events.
 * The setting constructor stores the copy and at once loads the view type under the subclass's
 * CustomPropertyName. A derived constructor therefore sees the restored value and can replace
 * Unknown with its own default. GetViewData and GetVisualizeViewData time the abstract GetData or
 * GetVisualizeData call and set IsReturningRecords, which captions use to choose their wording.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.UiSupport
{
    public abstract class DataViewEngineBase : IDataViewEngine
    {
        public enum DataViewType
        {
            Unknown, [EnumDescription("Source Preview")]
            Source, [EnumDescription("Destination Preview")]
            Destination, [EnumDescription("Source and Destination Preview")]
            SourceAndDestination, [EnumDescription("Field Data Preview")]
            Field, SourceProfile, DestinationProfile, SourceDataQuality, DestinationDataQuality
        }

        private DataViewType _CurrentViewType;
        private TransferSetting _Setting;
        private DateTime Completed;

        private DateTime Started;

        protected DataViewEngineBase(TransferSetting setting)
        {
            // Stores what TransferPersister.CloneObject returns, so view-type writes go to that
            // object and not to the setting passed in.
            Setting = new TransferPersister().CloneObject(setting);
        }

        protected DataViewEngineBase()
        {
        }

        /// <summary>
        /// Runs the layout's validation rules over the records; a layout without rules leaves them
        /// unchanged.
        /// </summary>
        internal static void Validate(ILayout layout, RecordList records, ProcessingStep step)
        {
            if (layout is not BaseLayout baseLayout || baseLayout.ValidationRules.Count == 0)
                return;

            baseLayout.ValidationRules.RunRules(records, baseLayout.CreateValidationRulesInterpreter(), step, false);
        }

        private TransferSetting Setting
        {
            get => _Setting;
            // Loading here depends on CustomPropertyName, which derived classes supply as a
            // constant. The lookup therefore works even though it runs before the derived
            // constructor body.
            init
            {
                _Setting = value;
                GetViewType();
            }
        }

        public string Duration
        {
            get
            {
                // Both times keep their default values until a run completes, so the span is zero
                // before the first call.
                var span = Completed - Started;

                return span.GetDisplayString();
            }
        }
        public PushdownOption PushdownOption { get; set; }

        public string TotalDuration => Duration;

        private void GetViewType()
        {
            if (Setting != null && Setting.CustomProperties.Contains(CustomPropertyName))
            {
                var viewType = Setting.CustomProperties[CustomPropertyName].Value;
                // Enum.IsDefined with a string matches names exactly. "Destination" is restored,
                // while "destination", "2" or an unknown name leave the current type unchanged.
                if (!string.IsNullOrEmpty(viewType) && Enum.IsDefined(typeof(DataViewType), viewType))
                {
                    _CurrentViewType = (DataViewType) Enum.Parse(typeof(DataViewType), viewType);
                }
            }
        }

        private void SaveViewType()
        {
            // With no setting, as after Clear or under the parameterless constructor, the view
            // type changes only in memory.
            if (Setting == null)
            {
                return;
            }

            Setting.CustomProperties[CustomPropertyName] = new CustomProperty(CustomPropertyName,
                CurrentViewType.ToString());
        }

        protected void RaiseProgressEvent(int recordCount)
        {
            Progress?.Invoke(this, new ProgressEventArgs(recordCount));
        }

        protected void RaiseProgressEvent(int recordCount, int percentage)
        {
            Progress?.Invoke(this, new ProgressEventArgs(recordCount, percentage));
        }

        public virtual void Clear()
        {
            _Setting = null;
        }
        protected abstract string CustomPropertyName { get; }
        public bool IsReturningRecords = true;
        private RecordList list = new RecordList();
        public TraceItemList TraceItems { get; } = new();
        public virtual string Caption => Strings.Unknown;

        public virtual bool StopRequested { get; set; }

        public AObject GetViewData()
        {
            // Set before GetData, so a Caption read during or after the run picks the record-count
            // wording.
            IsReturningRecords = true;
            Started = DateTime.Now;
            var data = GetData();
            Completed = DateTime.Now;
            return data;
        }

        public string GetVisualizeViewData()
        {
            IsReturningRecords = false;
            Started = DateTime.Now;
            var data = GetVisualizeData();
            Completed = DateTime.Now;
            return data;
        }
        protected abstract AObject GetData();
        protected abstract string GetVisualizeData();
        public DataViewType CurrentViewType
        {
            get => _CurrentViewType;
            set
            {
                _CurrentViewType = value;
                SaveViewType();
            }
        }
        public event EventHandler<ProgressEventArgs> Progress;
    }
}
