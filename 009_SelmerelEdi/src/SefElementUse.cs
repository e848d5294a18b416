namespace Selmerel.Edi
{
    public enum SefElementUse
    {
        /// <summary>
        /// Zero means no usage was given.
        /// </summary>
        None  = 0,
        Mandatory = 1,
        Optional = 2,
        ConditionalOld = 3, // E - Implies condition is satisfied; part of earlier implementation using character 'E'
        ConditionalNew = 4,
    }
}
