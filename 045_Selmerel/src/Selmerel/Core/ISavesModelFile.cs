namespace Selmerel.Core
{
    /// <summary>
    /// Model-saving options; SaveModelPath only matters when SaveModelCheckBox is set.
    /// </summary>
    public interface ISavesModelFile
    {
        /// <summary>
        /// Defines model file to save to
        /// </summary>
        FilePath SaveModelPath { get; set; }

        /// <summary>
        /// Defines if user has opted to save model file or not
        /// </summary>
        bool SaveModelCheckBox { get; set; }
    }
}
