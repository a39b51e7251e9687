using System;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX.CommonUtilities
{
    public static class GeomUtilities
    {
        /// <summary>
        /// This method creates a buffer from the input polygon and distance. If the polygon is null or the distance
        /// is zero, it returns the input polygon. The buffering is done using IBufferConstruction. The buffer distance
        /// needs to be in the units of the spatial reference of the input polygon. So this method converts the distance
        /// into the correct units.
        /// </summary>
        /// <param name="polygon">Polygon to buffer</param>
        /// <param name="distance">Distance from polygon to buffer</param>
        /// <param name="units">esriUnits of the distance</param>
        /// <returns>Buffer around polygon</returns>
        public static IPolygon Buffer(IPolygon polygon, double distance, esriUnits units)
        {
            // The same instance comes back, not a copy; negative distances are not caught here and
            // still reach the buffer.
            if (polygon == null || distance == 0)
                return polygon;

            var buffer = new BufferConstructionClass();

            //get the distance in the units of the polygon
            var sref = polygon.SpatialReference;
            var sunits = esriUnits.esriUnknownUnits;
            // Any other kind of spatial reference, or none, leaves the units unknown.
            if (sref is IGeographicCoordinateSystem)
                sunits = GetESRIUnit(((sref as IGeographicCoordinateSystem).CoordinateUnit));
            else if (sref is IProjectedCoordinateSystem)
                sunits = GetESRIUnit(((sref as IProjectedCoordinateSystem).CoordinateUnit));

            var buffDist = distance;
            // When the units stay unknown, the distance goes to the buffer unconverted and is
            // taken as already being in the polygon's units.
            if (sunits != esriUnits.esriUnknownUnits)
            {
                var uconv = new UnitConverterClass() as IUnitConverter;
                buffDist = uconv.ConvertUnits(distance, units, sunits);
            }

            // The cast gives null if the result is not a polygon.
            return buffer.Buffer(polygon, buffDist) as IPolygon;
        }

        private static esriUnits GetESRIUnit(IUnit unit)
        {
            //workaround to a possible bug in ESRI.ArcGIS.Geometry.SpatialReferenceEnvironmentClass.get_UnitRepository.
            //foot_us is returned as "Foot_US"
            //feet is returned as "Foot"
            if (unit.Name == "Foot_US")
                return esriUnits.esriFeet;
            // Degree is mapped directly rather than left to the name search below.
            if (unit.Name == "Degree")
                return esriUnits.esriDecimalDegrees;

            var uconv = new UnitConverterClass() as IUnitConverter;
            var units = Enum.GetValues(typeof(esriUnits));
            // The first enum value whose plain name matches, ignoring case, wins; no match yields
            // esriUnknownUnits.
            foreach (esriUnits u in units)
            {
                var uname = uconv.EsriUnitsAsString(u, esriCaseAppearance.esriCaseAppearanceUnchanged, false);
                if (uname.Equals(unit.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return u;
                }
            }
            return esriUnits.esriUnknownUnits;
        }
    }
}
