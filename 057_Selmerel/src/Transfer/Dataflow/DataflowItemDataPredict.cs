/*
 * Configures a prediction step that scores input rows with the champion model stored in an
 * analytics document. Assigning SMDFilePath loads that document. Loading identifies the model
 * type, the script language and, for a GLM, the family. It also replaces the layout with the
 * champion's independent fields. The step's meta has two groups: the input fields, and an output
 * group made of the included fields plus prediction columns that depend on the model type.
 * SetModelPath writes the stored model bytes to a temp file for the runtime. An R or Python
 * processor is then chosen from the recorded script type.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.AnalyticsWorkbench;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("PredictiveAnalysis")]
public class DataflowItemDataPredict : DataflowItemDataAnalytics, ISupportsScope, ISupportsDisablingColumns,
    ICanDeleteLayoutRows, ISupportsNoInsertion
{
    protected override int MinimumRequiredFields => 1;
    /// <summary>
    /// Setting this through the property, rather than the field, is what triggers loading the
    /// document.
    /// </summary>
    private SharedResourceFilePath _SMDFilePath = new SharedResourceFilePath();
    public bool calculateConfidenceInterval;
    public PredictionModelType ModelType;
    public bool UsePredictedProbabilities;
    /// <summary>
    /// The confidence level for prediction intervals. It only affects the output columns when
    /// calculateConfidenceInterval is set for a linear regression.
    /// </summary>
    public int confidenceInterval = 85;
    /// <summary>
    /// Nullable because IdentifyProperties assigns the champion's family through a conditional
    /// cast, which yields null when the champion is not a GLM item.
    /// </summary>
    public System.Nullable<FamilyParameter> FamilyParamGLM = FamilyParameter.Gaussian;

    [Parameterize("FilePath")]
    public FilePath ModelFilePath { get; set; } = new FilePath();

    private ModelScriptType _ScriptType;

    public DataflowItemDataPredict()
    {
        Layout = new RecordLayout();
    }

    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            return
            [
                FieldPropertyTypes.Name,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.Calculation
            ];
        }
    }

    /// <summary>
    /// The two mapping groups match the two referenced objects, input and output, built in
    /// BuildDisplayMeta.
    /// </summary>
    public override int MappingGroupCount
    {
        get { return 2; }
    }

    /// <summary>
    /// Built lazily on first access and then cached in _InboundMeta.
    /// </summary>
    public override IMetaObject InboundMeta
    {
        get
        {
            if (_InboundMeta == null)
            {
                _InboundMeta = new(Name);
                AddInboundObjects(_InboundMeta);
            }

            return _InboundMeta;
        }
    }

    /// <summary>
    /// Built lazily by BuildDisplayMeta, which combines the input and output objects into a single
    /// meta.
    /// </summary>
    public override IMetaObject DisplayMeta
    {
        get
        {
            if (_DisplayMeta == null)
            {
                BuildDisplayMeta();
            }

            return _DisplayMeta;
        }
    }

    /// <summary>
    /// Built lazily. It holds only the output object produced by AddOutbound.
    /// </summary>
    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta == null)
            {
                _OutboundMeta = new(Name);
                AddOutbound(_OutboundMeta);
            }

            return _OutboundMeta;
        }
    }

    [XmlIgnore]
    private AnalyticsDocument Document { get; set; }

    /// <summary>
    /// Assigning a path immediately loads the document. An empty path leaves the current Document
    /// unchanged.
    /// </summary>
    public SharedResourceFilePath SMDFilePath
    {
        get => _SMDFilePath;
        set
        {
            _SMDFilePath = value;
            LoadDocument();
        }
    }

    public bool CanDeleteLayoutRows { get; set; }

    public FieldPropertyTypes[] DisabledFieldProperties
    {
        get
        {
            return
            [
                FieldPropertyTypes.Name,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.Calculation
            ];
        }
    }

    public bool DisableEditCommands
    {
        get { return true; }
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (verifier.Messages.ContainsKey(Name))
        {
            var messages = verifier.Messages[Name].Count;
            if (messages > 0)
            {
                return;
            }
        }

        // The checks run in order: path, loaded document, champion model, then layout match. Each
        // returns after its message, so only the first problem is reported.
        if (SMDFilePath is null || string.IsNullOrWhiteSpace(SMDFilePath.UncPath))
        {
            verifier.AddMessage(name, Selmerel.Localization.Localizable.Messages.DirectoryPathCannotBeNull.Text);
            return;
        }

        // A null Document means no document has been loaded from the path.
        if (Document == null)
        {
            verifier.AddMessage(name,
                string.Format(Selmerel.Localization.Localizable.Messages.InvalidModelPathPredict.Text,
                    SMDFilePath.UncPath));
            return;
        }

        if (Document?.ChampionModel == null)
        {
            verifier.AddMessage(name, Selmerel.Localization.Localizable.Messages.ChampionModelNotFoundInSMD.Text);
            return;
        }

        // Warns when the current layout no longer matches the champion's independent fields.
        if (!IsLayoutEqual(GetIndependentFieldsFromSmdLayout()))
        {
            verifier.AddMessage(name, Selmerel.Localization.Localizable.Messages.LayoutChanged.Text);
            return;
        }
    }

    /// <summary>
    /// Compares the two layouts by their XML serialization, so field order and every serialized
    /// property must match.
    /// </summary>
    private bool IsLayoutEqual(IEnumerable<BaseField> smdLayoutFields)
    {
        return XmlConverter.GetXml(smdLayoutFields.ToArray()) == XmlConverter.GetXml(Layout.Fields);
    }

    /// <summary>
    /// Returns the champion's layout fields minus the dependent ones. When the champion has no
    /// layout, it returns the fields of a new empty record layout.
    /// </summary>
    private IEnumerable<BaseField> GetIndependentFieldsFromSmdLayout()
    {
        var champion = Document?.ChampionModel as IHasLayout;
        return champion is null
            ? new RecordLayout().Fields.Cast<BaseField>()
            : champion.Layout.Fields.Cast<BaseField>().Where(fld => !fld.IsDependent);
    }

    private void AddInboundObjects(MetaObject meta)
    {

        var model_Path = new MetaObject("Model_Path");
        model_Path.AddElement("Model_Path", DataType.String);

        // The layout meta becomes the referenced object named "Input".
        var metaObject = MetaObjectBuilder.Build(Layout.Meta, null, true);

        var obj = new MetaObject(metaObject, "Input");
        meta.Referenced.Add(obj);
    }

    /// <summary>
    /// Each included layout field is copied to the output, and prediction columns are then appended
    /// based on ModelType. For example, a linear regression with intervals appends Predicted_Y,
    /// Lower_Bound and Upper_Bound as reals.
    /// </summary>
    private void AddOutbound(MetaObject meta)
    {
        var outMeta = new MetaObject("Output");

        foreach (RecordField field in Layout.Fields)
        {
            if (field.IsIncluded)
            {
                outMeta.AddElement(field.Name, field.DataType);
            }
        }

        if (ModelType == PredictionModelType.LinearRegression)
        {
            if (calculateConfidenceInterval)
            {
                outMeta.AddElement("Predicted_Y", DataType.Real);
                outMeta.AddElement("Lower_Bound", DataType.Real);
                outMeta.AddElement("Upper_Bound", DataType.Real);
            }
            else
            {
                outMeta.AddElement("Predicted_Y", DataType.Real);
            }
        }
        else if (ModelType == PredictionModelType.GeneralizedLinearModel)
        {
            // A binomial GLM outputs a probability column. Any other family outputs Predicted_Y,
            // both as real numbers.
            outMeta.AddElement(FamilyParamGLM == FamilyParameter.Binomial
                    ? "Predicted_Probability"
                    : "Predicted_Y",
                DataType.Real);
        }
        else if (ModelType == PredictionModelType.DecisionTree || ModelType == PredictionModelType.Text)
        {
            // Decision tree and text models output the prediction as a string. A model type of
            // None appends no prediction column.
            outMeta.AddElement("Predicted_Y", DataType.String);
        }

        meta.Referenced.Add(outMeta);
    }

    /// <summary>
    /// Formula fields are marked as non-input, so they are not expected from the incoming data.
    /// </summary>
    private static void DisableFormulaFieldInput(BaseField element)
    {
        if (element.IsFormulaField)
        {
            element.IsInput = false;
        }
    }

    private void BuildDisplayMeta()
    {
        var meta = new MetaObject(Name);
        AddInboundObjects(meta);
        AddOutbound(meta);

        _DisplayMeta = meta;
    }

    public override bool CanAddElement(string objectPath)
    {
        return false;
    }

    public override bool CanAddAddActionCommands(string objectPath)
    {
        if (objectPath.Equals("Model_Path"))
        {
            return false;
        }

        return base.CanAddAddActionCommands(objectPath);
    }

    /// <summary>
    /// The R processor is used only when the script type is R. Any other value selects the Python
    /// processor.
    /// </summary>
    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        if (_ScriptType == ModelScriptType.R)
        {
            return new PredictRTransformationProcessor(context, this);
        }
        else
        {
            return new PredictPyTransformationProcessor(context, this);
        }
    }

    /// <summary>
    /// Loads the document and then derives the model settings and the layout. The order matters,
    /// because both later steps read Document.
    /// </summary>
    public void LoadDocument(IFileContext context = default)
    {
        if (string.IsNullOrWhiteSpace(SMDFilePath?.UncPath))
        {
            return;
        }

        // A CPException is swallowed. One case is a document with no champion, which ExtractLayout
        // rejects; Verify then reports that problem instead.
        try
        {
            var persister = new AnalyticsWorkbenchPersister();
            Document = persister.LoadXmlFromFile(SMDFilePath.UncPath);
            IdentifyModel();
            ExtractLayout();
        }
        catch (CPException)
        {
        }
    }

    /// <summary>
    /// Copies the prediction type and script language from the champion when it supports
    /// prediction. Otherwise the model type is set to None.
    /// </summary>
    public void IdentifyModel()
    {
        if (Document?.ChampionModel is ISupportsPrediction model)
        {
            ModelType = model.PredictionModelType;
            _ScriptType = model.ModelScriptType;
            IdentifyProperties();
        }
        else
        {
            ModelType = PredictionModelType.None;
        }
    }

    private void IdentifyProperties()
    {
        if (ModelType == PredictionModelType.GeneralizedLinearModel)
        {
            // Only a GLM needs extra settings, namely the distribution family that decides the
            // output column name.
            FamilyParamGLM = (Document?.ChampionModel as DataflowItemDataGeneralizedLinearModel)?.FamilyParameter;
        }

    }

    /// <summary>
    /// Throws when there is no champion model or the document holds no model bytes. Otherwise it
    /// points ModelFilePath at a freshly written temp file.
    /// </summary>
    public void SetModelPath()
    {
        ValidateChampionModelSelection();

        if (Document.ModelFileBytes == null)
        {
            throw new CPException(Selmerel.Localization.Localizable.Messages.ChampionModelInError.Text);
        }

        ModelFilePath.SetPath(CreateModelFile(), true);
    }

    /// <summary>
    /// The temp file type follows the script language: R for R models and Python otherwise.
    /// </summary>
    private string CreateModelFile()
    {
        string fileType()
        {
            return _ScriptType == ModelScriptType.R ? FileType.R.ToString() : FileType.Python.ToString();
        }

        var modelPath = TempFileManager.GetTempFileName(Name, fileType());
        // Overwrites the temp file with the raw model bytes stored in the document.
        File.WriteAllBytes(modelPath, Document.ModelFileBytes);
        return modelPath;
    }

    /// <summary>
    /// Replaces the layout with the champion's independent fields, skipping the rebuild when the
    /// layouts already match.
    /// </summary>
    public void ExtractLayout()
    {
        ValidateChampionModelSelection();

        var independentFields = GetIndependentFieldsFromSmdLayout();
        if (independentFields == null || IsLayoutEqual(independentFields))
        {
            return;
        }

        // The current fields are cleared before the champion's fields are added, so no earlier
        // field remains.
        Layout.ClearFields();
        foreach (var field in independentFields)
        {
            Layout.Fields.Add(field);
            DisableFormulaFieldInput(field);
        }
    }

    /// <summary>
    /// Throws a CPException when no document is loaded or the document has no champion model.
    /// </summary>
    public void ValidateChampionModelSelection()
    {
        if (Document?.ChampionModel == null)
        {
            throw new CPException(Selmerel.Localization.Localizable.Messages.ChampionModelNotFoundInSMD.Text);
        }
    }
}
