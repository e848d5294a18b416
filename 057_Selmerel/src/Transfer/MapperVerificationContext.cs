    using Selmerel.Core;
    using Selmerel.RulesEngine;
    using Selmerel.Transfer.Dataflow;

    namespace Selmerel.Transfer
    {
        /// <summary>
        /// Class containing context information for verifying a <see cref="RecordMapperBase"/>
        /// </summary>
        public class MapperVerificationContext : VerificationContext
        {
            #region Variables

            public NetInterpreter Interpreter;

            internal RecordMapperBase Mapper;

            #endregion Variables

            #region c'tor

            /// <summary>
            /// Initializes a new instance of <see cref="MapperVerificationContext"/>
            /// </summary>
            public MapperVerificationContext()
            {
            }

            /// <summary>
            /// Initializes a new instance of <see cref="MapperVerificationContext"/>
            /// for validating a <see cref="RecordMapperBase"/>
            /// </summary>
            /// <param name="mapper">Mapper to validate</param>
            public MapperVerificationContext(RecordMapperBase mapper)
            {
                Init(mapper);
            }

            /// <summary>
            /// Initializes a new instance of <see cref="MapperVerificationContext"/> for validating a <see cref="RecordMapperBase"/>
            /// </summary>
            /// <param name="mapper">Mapper to validate</param>
            /// <param name="context">Verification context to be used for pass over the errors and warnings collected till that time</param>
            public MapperVerificationContext(RecordMapperBase mapper, VerificationContext context)
            {
                // The error and warning lists are shared with the given context, so findings from
                // earlier steps keep building up in one place.
                Errors = context.Errors;
                Warnings = context.Warnings;
            
                Init(mapper);
            }

            /// <summary>
            /// Initializes a new instance of <see cref="MapperVerificationContext"/> for validating mappings using given object meta data as source and destination
            /// </summary>
            /// <param name="source">Source object meta data</param>
            /// <param name="destination">Destination object meta data</param>
            public MapperVerificationContext(IMetaObject source, IMetaObject destination)
            {
                Mapper = new VerificationMapper(new ObjectPath(source), new ObjectPath(destination));
                Init(Mapper);
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets the map context associated with <see cref="Mapper"/>
            /// </summary>
            public IMapContext MapContext { get; private set; }

        #endregion

        #region Methods

        private void Init(RecordMapperBase mapper)
            {
                Mapper = mapper;
                
                // A null mapper leaves Interpreter null, but MapContext is still created.
                Interpreter = mapper?.CreateInterpreter();

                this.MapContext = new MapContext(mapper);
            }

        #endregion
    }
    }
