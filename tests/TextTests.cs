/*
 * Checks the JTXUtilities text helpers: enum values convert to display texts and back, unknown
 * values and texts fall back to defaults, and control characters are escaped for XML. The tests
 * share no state.
 */
using System.IO;
using System.Text;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    public class TextTests
    {
        [Fact]
        public void EnumerationsReadAsResourceTexts()
        {
            Assert.Equal("Draft", JTXUtilities.JobTypeStateToString(jtxJobTypeState.jtxJobTypeStateDraft));
            // Parsing accepts the shared constant for Retired, not only a literal.
            Assert.Equal(jtxJobTypeState.jtxJobTypeStateRetired, JTXUtilities.JobTypeStateFromString(Constants.JOBTYPE_STATE_RETIRED));
            Assert.Equal("Executable", JTXUtilities.ExecutionTypeToString(jtxExecutionType.jtxExecutionTypeExecutable));
            Assert.Equal("Custom step object", JTXUtilities.ExecutionTypeToString(jtxExecutionType.jtxExecutionTypeMethod));
            Assert.Equal("Desktop", JTXUtilities.StepTypePlatformToString(jtxStepTypePlatform.jtxStepTypePlatformClient));
        }

        [Fact]
        public void UnknownTextsAndValues()
        {
            // Unrecognized text parses as Active instead of throwing.
            Assert.Equal(jtxJobTypeState.jtxJobTypeStateActive, JTXUtilities.JobTypeStateFromString("Obsolete"));
            // 99 lies outside the defined members, so each ToString helper falls back to Unknown.
            Assert.Equal("Unknown", JTXUtilities.JobTypeStateToString((jtxJobTypeState)99));
            Assert.Equal("Unknown", JTXUtilities.ExecutionTypeToString((jtxExecutionType)99));
            Assert.Equal("Unknown", JTXUtilities.StepTypePlatformToString((jtxStepTypePlatform)99));
        }

        [Fact]
        public void ControlCharactersBecomeCharacterReferences()
        {
            StringBuilder pXML = new StringBuilder("a\u0001b\tc\nd\re\u000Bf\u001F");
            JTXUtilities.MakeStringXMLSafe(pXML);
            // Tab, newline and carriage return stay literal. Other control characters become hex
            // references with uppercase digits and no padding, so 0x1F gives &#x1F;.
            Assert.Equal("a&#x1;b\tc\nd\re&#xB;f&#x1F;", pXML.ToString());
        }

        [Fact]
        public void NullBuilderOrReaderWritesNothing()
        {
            StringBuilder pXML = new StringBuilder("kept");
            // A null reader or a null builder must neither throw nor change existing output.
            JTXUtilities.GetXMLSafeString(pXML, null);
            JTXUtilities.GetXMLSafeString(null, new StringReader("\u0001"));
            Assert.Equal("kept", pXML.ToString());
        }
    }
}
