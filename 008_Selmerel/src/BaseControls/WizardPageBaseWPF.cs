/*
 * Wizard page base for flow action editors. It holds the flow item being edited and a designer
 * context, and exposes virtual hooks that subclasses override to react when either is assigned.
 * Assigning the item, through the ItemData setter or SetItemDataAsync, stores it, calls
 * AssignDesignerContext, then raises the action-changed hook. Navigation combines the designer
 * context's safe mode with overridable CanMoveNext and CanMoveBack, which default to true. The
 * page can also rebuild a default layout spec from a stored XML string.
 */
using System.Windows.Controls;
using MongoDB.Driver;
using Selmerel.Transfer.Wizards;
using System.ComponentModel;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.BaseControls
{
    public class WizardPageBaseWPF : BaseUserControlWPF, IFlowActionEditorPage, IEnableDisableOkButton, IDisposable, ISupportCommandLinks
    {
        #region Constructors

        public WizardPageBaseWPF()
        {
            Name = "WizardPageBase";
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a new empty list on each call; pages override this to contribute their own
        /// command links.
        /// </summary>
        public virtual List<ISelmerelBarCommandLink> GetPageCommands()
        {
            return new List<ISelmerelBarCommandLink>();
        }

        /// <summary>
        /// Each call builds a fresh context around a new, empty dataflow document, so callers never
        /// share document state.
        /// </summary>
        protected static DesignerContext GetDesignerContext()
        {
            return new DesignerContext
            {
                DocumentContext = new FlowDocumentContext(new DataflowDocument(), Strings.FlowDocument591, null, null)
            };
        }

        #endregion

        #region Properties

        public DocumentMetaObject DocumentMetaObject { get; set; }

        FlowItemDataBase _ItemData;

        protected byte[] _StartHashCode;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsVisible => true;

        public virtual bool EnableOkButton { get; set; } = true;

        /// <summary>
        /// Safe mode overrides the page's own check. With a non-null context where IsSafeMode is
        /// true, this is true even if CanMoveNext is false. With a null context, only CanMoveNext
        /// decides.
        /// </summary>
        public bool CanMoveToNextPage => DesignerContext is { IsSafeMode: true } || CanMoveNext;

        /// <summary>
        /// Same rule as CanMoveToNextPage, applied to CanMoveBack.
        /// </summary>
        public bool CanMoveToPrevPage => DesignerContext is { IsSafeMode: true } || CanMoveBack;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool CanMoveNext => true;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool CanMoveBack => true;

        [Browsable(false)]
        public virtual bool CanClose => true;

        virtual public FlowItemDataBase ItemData
        {
            get => _ItemData;
            set
            {
                // The field is stored before the hook runs, so OnActionChanged overrides read the
                // new item through ItemData.
                _ItemData = value;
                AssignDesignerContext();

                OnActionChanged();
            }
        }

        /// <summary>
        /// Uses the same steps as the ItemData setter. The hook is awaited only for
        /// WizardPageLayoutEditorWPF instances; every other page runs the synchronous hook, and the
        /// task finishes without waiting on anything.
        /// </summary>
        public async Task SetItemDataAsync(FlowItemDataBase value)
        {
            _ItemData = value;
            AssignDesignerContext();

            if (this is WizardPageLayoutEditorWPF)
            {
                await OnActionChangedAsync();
            }
            else
            {
                OnActionChanged();    
            }
        }

        private void AssignDesignerContext()
        {
        }

        DesignerContext _DesignerContext;

        public DesignerContext DesignerContext
        {
            get => _DesignerContext;
            set
            {
                _DesignerContext = value;
                
                // Assigning null stores it but skips OnDesignerContextChanged, so overrides of
                // that hook always see a non-null context.
                if (value != null)
                {
                    OnDesignerContextChanged();
                }                
            }
        }
        #endregion

        #region Virtual Methods

        public virtual void Clean()
        {
        }

        protected virtual void OnActionChanged()
        {
        }

        protected virtual async Task OnActionChangedAsync()
        {
        }

        protected virtual void OnDesignerContextChanged()
        {
        }
        #endregion

        #region methods

        /// <summary>
        /// These key names are virtual so a page can read and store its layout defaults under
        /// different keys.
        /// </summary>
        protected virtual string LayoutCustomPropertyName => "GridLayout";
        protected virtual string LayoutSpecInfoStringName => "LayoutSpecInfo";
        protected virtual string LayoutPageDisplayModeName => "LayoutPageDisplayMode";
        /// <summary>
        /// Returns null when no default is stored, when it is empty, or when the XML conversion
        /// throws; the exception is swallowed so callers only need a null check.
        /// </summary>
        protected LayoutSpecInfo GetDefaultLayoutSpecInfoFromMRU()
        {
            var strDefaultLayout = Common.DefaultManager.GetDefault(LayoutSpecInfoStringName);

            if (!string.IsNullOrEmpty(strDefaultLayout))
            {
                try
                {
                    return (LayoutSpecInfo)XmlConverter.XmlToClassObject(strDefaultLayout, typeof(LayoutSpecInfo));
                }
                catch (Exception)
                {
                    //ignore
                }
            }
            return null;
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
