/*
 * Checks GeomUtilities.Buffer by buffering a 100 by 100 square and measuring how far the result
 * reaches left of x = 0. The distance, given in one unit, must come out in the coordinate system's
 * own unit. A unit name it does not know, such as Chain, uses the number unchanged, and a null
 * polygon or a zero distance returns the input.
 */
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    public class GeometryTests
    {
        // How far the buffer of a 100 x 100 square reaches past its left side, in the square's units
        private static double Growth(ISpatialReference pSpatialReference, double dDistance, esriUnits eUnits)
        {
            IPolygon pSquare = new PolygonClass(pSpatialReference, 0, 0, 100, 0, 100, 100, 0, 100);
            // The square's left side lies on x = 0, so the buffer's MinX is minus the growth; for
            // example, 10 m in a foot system gives a MinX of about -32.808399.
            return -((PolygonClass)GeomUtilities.Buffer(pSquare, dDistance, eUnits)).Shape.EnvelopeInternal.MinX;
        }

        [Fact]
        public void BufferGrowsByTheDistanceInThePolygonsUnits()
        {
            Assert.Equal(10 / 0.3048, Growth(new ProjectedCoordinateSystemClass("Foot"), 10, esriUnits.esriMeters), 6);
            Assert.Equal(2000, Growth(new ProjectedCoordinateSystemClass("Meter"), 2, esriUnits.esriKilometers), 6);
        }

        [Fact]
        public void FootUSAndDegreeUnitNames()
        {
            Assert.Equal(10 / 0.3048, Growth(new ProjectedCoordinateSystemClass("Foot_US"), 10, esriUnits.esriMeters), 6);
            Assert.Equal(1000 / 111319.49079327357, Growth(new GeographicCoordinateSystemClass("Degree"), 1, esriUnits.esriKilometers), 9);
        }

        [Fact]
        public void UnknownUnitUsesTheDistanceAsGiven()
        {
            Assert.Equal(10, Growth(new ProjectedCoordinateSystemClass("Chain"), 10, esriUnits.esriMeters), 6);
        }

        [Fact]
        public void NullPolygonOrZeroDistanceGivesTheInputBack()
        {
            IPolygon pSquare = new PolygonClass(new ProjectedCoordinateSystemClass("Meter"), 0, 0, 1, 0, 1, 1);
            Assert.Null(GeomUtilities.Buffer(null, 10, esriUnits.esriMeters));
            // Same rather than Equal: a zero distance must return the very instance passed in.
            Assert.Same(pSquare, GeomUtilities.Buffer(pSquare, 0, esriUnits.esriMeters));
        }
    }
}
