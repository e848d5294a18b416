using System;
using System.Reflection;

namespace Selmerel.Core.PlugIn
{
    /// <summary>
    /// IPlugInClient interface defines the API for working with PlugIn.
    /// </summary>
    public interface IPlugInClient
    {
        #region Methodss

        ///<summary>
        ///TRUE if the file is plug-in library (assembly), otherwise, FALSE</summary>
        ///<param name="filePath">File path to check</param>
        ///<returns>Indicates if the selected file can be processed by the client.</returns>
        bool CanProcessAssembly(string filePath, Assembly assembly);

        ///<summary>
        ///TRUE if the type is plug-in type, otherwise, FALSE
        ///</summary>
        ///<param name="type">Type to check for client compatibility.</param>
        ///<returns>Indicates if the selected type can be processed by the client.</returns>
        bool CanProcessType(Type type);

        ///<summary>
        ///Calls by the PlugInServer to handle the selected plug-in type libary</summary>
        ///<param name="type">Type to process by the selected client.</param>
        void ProcessType(Type type);
        #endregion
    }
}
