// Stand-in for ArcGIS, written for this project: the ESRI.ArcGIS.GeoDatabaseExtensions types that the library calls.

using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.GeoDatabaseExtensions
{
    /// <summary>
    /// The kinds of table in a cadastral fabric.
    /// </summary>
    public enum esriCadastralFabricTable
    {
        esriCFTPlans,
        esriCFTParcels,
        esriCFTLines,
        esriCFTPoints,
    }

    /// <summary>
    /// A cadastral fabric, which holds a table of each kind.
    /// </summary>
    public interface ICadastralFabric
    {
        ITable get_CadastralTable(esriCadastralFabricTable CadastralTable);
    }
}
