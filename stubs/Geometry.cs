// Stand-in for ArcGIS, written for this project: the ESRI.ArcGIS.Geometry types that the library calls.
// Polygons are NetTopologySuite geometries; buffering is handed on to NetTopologySuite.

using NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    /// <summary>
    /// A unit of measure, known by its name (Meter, Foot, Foot_US, Degree, ...).
    /// </summary>
    public interface IUnit
    {
        string Name { get; }
    }

    /// <summary>
    /// A unit of measure.
    /// </summary>
    public class UnitClass : IUnit
    {
        /// <summary>
        /// Makes the unit of the given name.
        /// </summary>
        public UnitClass(string strName)
        {
            Name = strName;
        }

        /// <summary>
        /// The unit's name.
        /// </summary>
        public string Name { get; private set; }
    }

    /// <summary>
    /// A spatial reference.
    /// </summary>
    public interface ISpatialReference
    {
    }

    /// <summary>
    /// A geographic coordinate system, with its angular unit.
    /// </summary>
    public interface IGeographicCoordinateSystem : ISpatialReference
    {
        IUnit CoordinateUnit { get; }
    }

    /// <summary>
    /// A projected coordinate system, with its linear unit.
    /// </summary>
    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        IUnit CoordinateUnit { get; }
    }

    /// <summary>
    /// A geographic coordinate system whose coordinates are in the given unit.
    /// </summary>
    public class GeographicCoordinateSystemClass : IGeographicCoordinateSystem
    {
        /// <summary>
        /// Makes a geographic coordinate system in the named unit, such as Degree.
        /// </summary>
        public GeographicCoordinateSystemClass(string strUnitName)
        {
            CoordinateUnit = new UnitClass(strUnitName);
        }

        /// <summary>
        /// The unit of the coordinates.
        /// </summary>
        public IUnit CoordinateUnit { get; private set; }
    }

    /// <summary>
    /// A projected coordinate system whose coordinates are in the given unit.
    /// </summary>
    public class ProjectedCoordinateSystemClass : IProjectedCoordinateSystem
    {
        /// <summary>
        /// Makes a projected coordinate system in the named unit, such as Meter or Foot_US.
        /// </summary>
        public ProjectedCoordinateSystemClass(string strUnitName)
        {
            CoordinateUnit = new UnitClass(strUnitName);
        }

        /// <summary>
        /// The unit of the coordinates.
        /// </summary>
        public IUnit CoordinateUnit { get; private set; }
    }

    /// <summary>
    /// A geometry with its spatial reference.
    /// </summary>
    public interface IGeometry
    {
        ISpatialReference SpatialReference { get; }
    }

    /// <summary>
    /// A polygon.
    /// </summary>
    public interface IPolygon : IGeometry
    {
    }

    /// <summary>
    /// A polygon in a spatial reference.
    /// </summary>
    public class PolygonClass : IPolygon
    {
        /// <summary>
        /// Makes a polygon from the x, y pairs of its ring, in the units of the spatial reference.
        /// </summary>
        public PolygonClass(ISpatialReference pSpatialReference, params double[] dXYs)
        {
            Coordinate[] pRing = new Coordinate[dXYs.Length / 2 + 1];
            for (int i = 0; i < dXYs.Length / 2; i++)
            {
                pRing[i] = new Coordinate(dXYs[2 * i], dXYs[2 * i + 1]);
            }
            pRing[pRing.Length - 1] = pRing[0];
            SpatialReference = pSpatialReference;
            Shape = new GeometryFactory().CreatePolygon(pRing);
        }

        internal PolygonClass(ISpatialReference pSpatialReference, NetTopologySuite.Geometries.Geometry pShape)
        {
            SpatialReference = pSpatialReference;
            Shape = pShape;
        }

        /// <summary>
        /// The spatial reference of the coordinates.
        /// </summary>
        public ISpatialReference SpatialReference { get; private set; }

        /// <summary>
        /// The polygon's shape, for a caller to measure.
        /// </summary>
        public NetTopologySuite.Geometries.Geometry Shape { get; private set; }
    }

    /// <summary>
    /// Constructs buffers.
    /// </summary>
    public class BufferConstructionClass
    {
        /// <summary>
        /// The area within the distance of the geometry, in the same spatial reference; the distance is in its units.
        /// </summary>
        public IGeometry Buffer(IGeometry pInGeometry, double dDistance)
        {
            PolygonClass pPolygon = (PolygonClass)pInGeometry;
            return new PolygonClass(pPolygon.SpatialReference, pPolygon.Shape.Buffer(dDistance));
        }
    }

    /// <summary>
    /// Units of measure.
    /// </summary>
    public enum esriUnits
    {
        esriUnknownUnits,
        esriInches,
        esriPoints,
        esriFeet,
        esriYards,
        esriMiles,
        esriNauticalMiles,
        esriMillimeters,
        esriCentimeters,
        esriMeters,
        esriKilometers,
        esriDecimalDegrees,
        esriDecimeters,
    }

    /// <summary>
    /// How the letters of a unit's name are written.
    /// </summary>
    public enum esriCaseAppearance
    {
        esriCaseAppearanceUnchanged,
    }

    /// <summary>
    /// Converts values between units and names the units.
    /// </summary>
    public interface IUnitConverter
    {
        double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits);
        string EsriUnitsAsString(esriUnits units, esriCaseAppearance caseAppearance, bool bPlural);
    }

    /// <summary>
    /// Converts between the linear units and decimal degrees (at the equator) by a table of their lengths in meters.
    /// </summary>
    public class UnitConverterClass : IUnitConverter
    {
        // By esriUnits value: the unit's length in meters, and its English name in the singular and the plural
        private static readonly double[] m_dMeters = { 0, 0.0254, 0.0254 / 72, 0.3048, 0.9144, 1609.344, 1852, 0.001, 0.01, 1, 1000, 111319.49079327357, 0.1 };
        private static readonly string[] m_strNames = { "Unknown Unit", "Inch", "Point", "Foot", "Yard", "Mile", "Nautical Mile", "Millimeter", "Centimeter", "Meter", "Kilometer", "Decimal Degree", "Decimeter" };
        private static readonly string[] m_strPlurals = { "Unknown Units", "Inches", "Points", "Feet", "Yards", "Miles", "Nautical Miles", "Millimeters", "Centimeters", "Meters", "Kilometers", "Decimal Degrees", "Decimeters" };

        /// <summary>
        /// The value in the out units; unchanged when either unit is unknown.
        /// </summary>
        public double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits)
        {
            if (inUnits == esriUnits.esriUnknownUnits || outUnits == esriUnits.esriUnknownUnits)
            {
                return dValue;
            }
            return dValue * m_dMeters[(int)inUnits] / m_dMeters[(int)outUnits];
        }

        /// <summary>
        /// The unit's English name, singular or plural.
        /// </summary>
        public string EsriUnitsAsString(esriUnits units, esriCaseAppearance caseAppearance, bool bPlural)
        {
            return (bPlural ? m_strPlurals : m_strNames)[(int)units];
        }
    }
}
