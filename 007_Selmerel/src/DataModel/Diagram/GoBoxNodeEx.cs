namespace Selmerel.DataModel.Diagram
{
}
