/*
 * Runs a command-line demo of the utility library: it round-trips the text through Encrypt and
 * Decrypt with the password, sends the text plus a control character through MakeStringXMLSafe,
 * buffers a square polygon by the distance, and prints three job type states as text.
 */
using System;
using System.Globalization;
using System.Text;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.CommonUtilities;

namespace Example
{
    /// <summary>
    /// A caller of the library, run on the ArcGIS stand-ins: Example [text] [password] [buffer distance in meters]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string strText = args.Length > 0 ? args[0] : "Workflow Manager";
            string strPassword = args.Length > 1 ? args[1] : "secret";
            // The invariant culture makes "2.5" parse the same on any machine locale; text that
            // isn't a number throws FormatException.
            double dDistance = args.Length > 2 ? double.Parse(args[2], CultureInfo.InvariantCulture) : 10;

            string strCipher = JTXUtilities.Encrypt(strText, strPassword);
            Console.WriteLine("Encrypted: " + strCipher);
            Console.WriteLine("Decrypted: " + JTXUtilities.Decrypt(strCipher, strPassword));

            // The appended U+0001 is a control character that XML 1.0 forbids, so there is
            // something to make safe.
            StringBuilder pXML = new StringBuilder(strText + "\u0001");
            JTXUtilities.MakeStringXMLSafe(pXML);
            Console.WriteLine("XML-safe:  " + pXML);

            // The square's coordinates are in feet, while the buffer distance on the next line is
            // in meters.
            IPolygon pSquare = new PolygonClass(new ProjectedCoordinateSystemClass("Foot"), 0, 0, 100, 0, 100, 100, 0, 100);
            PolygonClass pBuffer = (PolygonClass)GeomUtilities.Buffer(pSquare, dDistance, esriUnits.esriMeters);
            Console.WriteLine("A 100 ft square buffered by {0} m spans {1}", dDistance, pBuffer.Shape.EnvelopeInternal);

            Console.WriteLine("Job type states: {0}, {1}, {2}",
                JTXUtilities.JobTypeStateToString(jtxJobTypeState.jtxJobTypeStateActive),
                JTXUtilities.JobTypeStateToString(jtxJobTypeState.jtxJobTypeStateDraft),
                JTXUtilities.JobTypeStateToString(jtxJobTypeState.jtxJobTypeStateRetired));
        }
    }
}
