/*
 * Builds a fixed table of function definitions and hands it out through GetFunctions. Each entry
 * pairs two strings from CryptoHelper.DecodeResourceString with a return type and an ordered list
 * of parameters, each tagged with a ParameterKind2 value. The return type comes from the shared
 * factory returned by ModuleLoader.GetTypeFactory, or is null. CreateInstance builds the table
 * from the field initializer, so it exists as soon as an instance is constructed. GetFunctions
 * then returns that same collection on every call. ModuleLoader.GetBuiltins keeps one instance in
 * a static field, so callers going through it share one table.
 */
#pragma warning disable
namespace QuaneniaSoftware.Internal {
    using QuaneniaSoftware.Text.Languages.Python.Reflection;

    /// <summary>Internal wrapper for the lazily-loaded <see cref="IFunctionDefinitionCollection"/> instance.</summary>
    internal class BuiltinFunctions {
        /// <summary>
        /// Runs CreateInstance during construction, not on the first GetFunctions call. The
        /// deferral comes from ModuleLoader.GetBuiltins, which constructs this class only when
        /// first asked. Construction therefore decodes every string in the table at once. It also
        /// calls ModuleLoader.GetTypeFactory for each typed entry, which creates the factory if it
        /// does not exist yet. The field is never reassigned after construction, so every
        /// GetFunctions call on one instance returns the same collection.
        /// </summary>
        private IFunctionDefinitionCollection instance = BuiltinFunctions.CreateInstance();

        /// <summary>Gets the <see cref="IFunctionDefinitionCollection"/> instance.</summary>
        public IFunctionDefinitionCollection GetFunctions() => this.instance;

        /// <summary>Creates the instance of the object.</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        private static IFunctionDefinitionCollection CreateInstance() {
            // Hands the array to FunctionDefinitionCollection.Create in its written order, and
            // each parameter array keeps its written order too. For example, one entry lists three
            // PositionalOrKeyword parameters followed by three Optional ones. Several entries
            // share the same name argument but carry different parameter lists, so they reach
            // Create as separate definitions. The two entries built from resource 8036 are one
            // case: the second repeats the first's three parameters and adds five more Optional
            // ones. Entries with a null return type, an empty parameter array from Array.Empty, or
            // a VariadicPositional parameter whose name is null are passed through as written.
            return FunctionDefinitionCollection.Create(new IFunctionDefinition[] {
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(1490), CryptoHelper.DecodeResourceString(1500), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1580), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(1586), CryptoHelper.DecodeResourceString(1596), ModuleLoader.GetTypeFactory().GetBool(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(1786), CryptoHelper.DecodeResourceString(1796), ModuleLoader.GetTypeFactory().GetBool(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(1982), CryptoHelper.DecodeResourceString(1996), ModuleLoader.GetTypeFactory().GetStr(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(2252), CryptoHelper.DecodeResourceString(2276), null, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2362), ParameterKind2.VariadicPositional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2374), ParameterKind2.VariadicKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(2384), CryptoHelper.DecodeResourceString(2394), ModuleLoader.GetTypeFactory().GetStr(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1580), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(2488), CryptoHelper.DecodeResourceString(2508), ModuleLoader.GetTypeFactory().GetBool(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(2648), CryptoHelper.DecodeResourceString(2658), ModuleLoader.GetTypeFactory().GetStr(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2834), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(2840), CryptoHelper.DecodeResourceString(2866), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(364), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(2944), CryptoHelper.DecodeResourceString(2954), ModuleLoader.GetTypeFactory().GetInt(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1580), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3124), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(3130), CryptoHelper.DecodeResourceString(3148), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3246), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3262), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3282), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3294), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3308), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3336), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(3356), CryptoHelper.DecodeResourceString(3374), null, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3494), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(3506), CryptoHelper.DecodeResourceString(3516), ModuleLoader.GetTypeFactory().GetList(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(3822), CryptoHelper.DecodeResourceString(3838), ModuleLoader.GetTypeFactory().Tuple, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4130), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4136), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4142), CryptoHelper.DecodeResourceString(4164), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4222), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4236), CryptoHelper.DecodeResourceString(4248), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4330), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4354), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4372), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4388), CryptoHelper.DecodeResourceString(4400), null, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4354), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4372), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4486), CryptoHelper.DecodeResourceString(4506), null, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3262), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4354), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4372), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4606), CryptoHelper.DecodeResourceString(4618), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4606), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3282), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4724), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4746), CryptoHelper.DecodeResourceString(4762), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(364), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4944), CryptoHelper.DecodeResourceString(4960), ModuleLoader.GetTypeFactory().GetStr(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1380), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(5120), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(5146), CryptoHelper.DecodeResourceString(5164), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3494), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(5272), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4354), CryptoHelper.DecodeResourceString(5290), ModuleLoader.GetTypeFactory().GetDict(), System.Array.Empty<IParameterDefinition>()),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(5424), CryptoHelper.DecodeResourceString(5442), ModuleLoader.GetTypeFactory().GetBool(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3494), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(5618), CryptoHelper.DecodeResourceString(5630), ModuleLoader.GetTypeFactory().GetInt(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(5738), CryptoHelper.DecodeResourceString(5750), null, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(5818), CryptoHelper.DecodeResourceString(5828), ModuleLoader.GetTypeFactory().GetStr(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1580), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(5990), CryptoHelper.DecodeResourceString(5998), ModuleLoader.GetTypeFactory().GetInt(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(6072), CryptoHelper.DecodeResourceString(6086), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(6284), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(118), CryptoHelper.DecodeResourceString(6300), ModuleLoader.GetTypeFactory().GetBool(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(6576), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(142), CryptoHelper.DecodeResourceString(6598), ModuleLoader.GetTypeFactory().GetBool(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(6766), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(6576), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(6780), CryptoHelper.DecodeResourceString(6792), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(6848), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(6868), CryptoHelper.DecodeResourceString(6878), ModuleLoader.GetTypeFactory().GetInt(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(6988), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(6994), CryptoHelper.DecodeResourceString(6878), ModuleLoader.GetTypeFactory().GetList(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(6988), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(4372), CryptoHelper.DecodeResourceString(7006), ModuleLoader.GetTypeFactory().GetDict(), System.Array.Empty<IParameterDefinition>()),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(7138), CryptoHelper.DecodeResourceString(7148), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(364), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.VariadicPositional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(7338), CryptoHelper.DecodeResourceString(7348), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(null, ParameterKind2.VariadicPositional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7430), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(5272), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(7338), CryptoHelper.DecodeResourceString(7440), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7532), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7544), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2362), ParameterKind2.VariadicPositional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7430), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(7556), CryptoHelper.DecodeResourceString(7566), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(null, ParameterKind2.VariadicPositional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7430), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(5272), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(7556), CryptoHelper.DecodeResourceString(7650), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7532), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7544), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2362), ParameterKind2.VariadicPositional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7430), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(7744), CryptoHelper.DecodeResourceString(7756), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7912), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(5272), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(7932), CryptoHelper.DecodeResourceString(7942), ModuleLoader.GetTypeFactory().GetStr(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1580), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(8036), CryptoHelper.DecodeResourceString(4618), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4606), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3282), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4724), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(8036), CryptoHelper.DecodeResourceString(4618), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4606), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3282), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4724), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8048), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8068), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8084), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8102), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8120), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(8136), CryptoHelper.DecodeResourceString(8146), ModuleLoader.GetTypeFactory().GetInt(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8296), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(8302), CryptoHelper.DecodeResourceString(8312), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1580), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3124), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8492), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(8498), CryptoHelper.DecodeResourceString(8512), null, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8670), ParameterKind2.VariadicPositional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8688), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8698), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4606), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8708), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(8722), CryptoHelper.DecodeResourceString(8742), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8802), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8814), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8826), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(8838), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(8848), CryptoHelper.DecodeResourceString(6086), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(6284), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(8870), CryptoHelper.DecodeResourceString(8886), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(364), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(9174), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(9200), CryptoHelper.DecodeResourceString(9216), null, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(444), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(9292), CryptoHelper.DecodeResourceString(9304), ModuleLoader.GetTypeFactory().GetStr(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(9442), CryptoHelper.DecodeResourceString(9462), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(9518), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(9528), CryptoHelper.DecodeResourceString(9542), ModuleLoader.GetTypeFactory().GetFloat(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(9732), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(9748), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(9766), CryptoHelper.DecodeResourceString(9784), null, new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(3494), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1380), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(9882), CryptoHelper.DecodeResourceString(9896), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(10028), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(9882), CryptoHelper.DecodeResourceString(9896), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4222), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(10028), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(10040), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(10052), CryptoHelper.DecodeResourceString(10068), ModuleLoader.GetTypeFactory().GetList(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(7430), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(10180), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(10198), CryptoHelper.DecodeResourceString(10226), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(364), ParameterKind2.PositionalOrKeyword),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(10306), CryptoHelper.DecodeResourceString(10316), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(1766), ParameterKind2.PositionalOrKeyword),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(4222), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(10504), CryptoHelper.DecodeResourceString(10518), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(106), ParameterKind2.Optional),
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(10700), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(10732), CryptoHelper.DecodeResourceString(10744), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(2236), ParameterKind2.Optional),
                }),
                new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(10962), CryptoHelper.DecodeResourceString(10972), ModuleLoader.GetTypeFactory().GetObjectType(), new IParameterDefinition[] {
                    new ParameterDefinition(CryptoHelper.DecodeResourceString(11114), ParameterKind2.VariadicPositional),
                }),
            });
        }
    }
}
