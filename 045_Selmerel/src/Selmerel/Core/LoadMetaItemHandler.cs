/*
 * Event handler signature that receives the CPMetaModel raising the event and its event arguments.
 */
namespace Selmerel.Core;

public delegate void LoadMetaItemHandler(CPMetaModel sender, CPMetaModelEventArgs args);
