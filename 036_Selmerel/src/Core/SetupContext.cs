using System;

namespace Selmerel.Core
{
    [Serializable]
    public class SetupContext
    {
        #region Public Methods

        /// <summary>
        /// A fresh context is created for every instance, so the property is never null unless it
        /// is set to null.
        /// </summary>
        private VerificationContext _VerificationContext = new VerificationContext();

        /// <summary>
        /// Verification context.  Is included as a security measure so that objects can be setup in advance(and have
        /// dependencies loaded) but don't take on the risk until they are moved to the Project Dictionary. 
        /// </summary>
        public virtual VerificationContext VerificationContext
        {
            get => _VerificationContext;
            set => _VerificationContext = value;
        }

        #endregion
    }
}
