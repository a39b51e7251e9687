using System;
using System.Text;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    public class TextTests
    {
        [Fact]
        public void JobTypeStateToStringGivesResourceText()
        {
            Assert.Equal("Draft", JTXUtilities.JobTypeStateToString(jtxJobTypeState.jtxJobTypeStateDraft));
        }
    }
}
