/*
 * Tests CommunicationHelper's XML resolution with hand-built input. A citations root holds an
 * ln-cite element, which holds a nested Data element whose Page attribute names the page and whose
 * Datum children are keyed by Id. The tests also check that page names resolve to their page
 * documents, that entity types are accepted or rejected, and how a navigator's paging fields are
 * built from a citation.
 */
using System;
using System.Xml.Linq;
using Telbeno.Lmo.Common;
using Xunit;

namespace Telbeno.Lmo.CommunicationModel.Tests
{
    public class CommunicationHelperTests
    {
        /// <summary>
        /// Wraps the data in the ln-cite element whose display text the tests pass as the citation
        /// name; passing null data yields an ln-cite with no children.
        /// </summary>
        static XElement Citations(XElement data)
        {
            return new XElement("citations", new XElement("ln-cite", new XAttribute("display", "Smith v. Jones"), data));
        }

        /// <summary>
        /// The Page attribute decides whether the data matches the requested page, and the three
        /// Datum ids become the analysis title, tooltip and URL.
        /// </summary>
        static XElement AnalysisData(string page)
        {
            return new XElement("Data", new XElement("Data", new XAttribute("Page", page),
                new XElement("Datum", new XAttribute("Id", "AnalysisTitle"), "Smith analysis"),
                new XElement("Datum", new XAttribute("Id", "AnalysisToolTip"), "Analysis of Smith"),
                new XElement("Datum", new XAttribute("Id", "AnalysisUrl"), "http://localhost/smith")));
        }

        [Fact]
        public void ResolveNewPageData_GivesThePageOrActiveMatters()
        {
            Assert.Equal("Page", CommunicationHelper.ResolveNewPageData("analysis").Root.Name);
            // The input differs in case from the root name, so the page name is matched without
            // regard to case.
            Assert.Equal("active-matters", CommunicationHelper.ResolveNewPageData("Active-Matters").Root.Name);
            Assert.Null(CommunicationHelper.ResolveNewPageData("unknown"));
        }

        [Fact]
        public void ResolveAnalysisData_ReplacesIdsWithTheCitationsData()
        {
            // The citation name matches the display attribute and the page matches the Page
            // attribute, so a resolved page comes back.
            var page = CommunicationHelper.ResolveAnalysisData(Citations(AnalysisData("analysis")), "Smith v. Jones", "analysis").Root;

            Assert.Equal("Smith analysis", page.Attribute("Title").Value);
            Assert.Equal("Analysis of Smith", page.Attribute("ToolTip").Value);
            Assert.Equal("http://localhost/smith", page.Element("Section").Attribute("Url").Value);
            // The Image attribute must hold base64 text; only its first decoded byte is checked.
            Assert.Equal(0x89, Convert.FromBase64String(page.Attribute("Image").Value)[0]);
        }

        [Fact]
        public void ResolveAnalysisData_GivesNullWithoutData()
        {
            Assert.Null(CommunicationHelper.ResolveAnalysisData(Citations(null), "Smith v. Jones", "analysis"));
            // Data for a different page counts the same as no data.
            Assert.Null(CommunicationHelper.ResolveAnalysisData(Citations(AnalysisData("other")), "Smith v. Jones", "analysis"));
        }

        [Fact]
        public void IsValidEntityType_IgnoresCaseAndRejectsOthers()
        {
            Assert.True(CommunicationHelper.IsValidEntityType("judge"));
            Assert.False(CommunicationHelper.IsValidEntityType("Plaintiff"));
        }

        [Fact]
        public void GetNavigator_SetsPagingForTheCitation()
        {
            // Start is 3 and the total is 40, and the test expects SignalId -2.
            var navigator = CommunicationHelper.GetNavigator(new Citation { CiteUrl = "http://localhost/cite" }, 3, 40);

            Assert.Equal("http://localhost/cite", navigator.Url);
            Assert.Equal(40, navigator.TotalNumber);
            Assert.Equal(3, navigator.Start);
            Assert.Equal(-2, navigator.SignalId);
            Assert.Null(CommunicationHelper.GetNavigator(null, 3, 40));
        }
    }
}
