/*
 * Builds pane data from a copy of the PaneNotifierManager configuration XML, checks entity type
 * names against a fixed list, and fills navigator event arguments from a citation.
 * ResolveNewPageData, IsValidEntityType and GetNavigator log failures and return null or false.
 * ResolveAnalysisData lets lookup exceptions reach the caller.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Telbeno.LMO.Manager.Client;
using Telbeno.Lmo.Common;
using Telbeno.Lmo.Logger;

namespace Telbeno.Lmo.CommunicationModel
{
    public static class CommunicationHelper
    {

        public static XDocument ResolveNewPageData(string pageId)
        {
            XDocument pageData = null;
            try
            {

                var xmlDoc = new XDocument(new PaneNotifierManager().ConfigurationDocument);
                // "active-matters" is matched ordinally, ignoring case, and takes the first such
                // element at any depth. Any other id must equal a Page's Id attribute exactly.
                // When nothing matches, First() throws, and the catch below turns that into a null
                // result.
                if (string.Compare(pageId, "active-matters", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var pageObj = (from node in xmlDoc.Descendants("active-matters") select node).First();

                    pageData = new XDocument(pageObj);
                }
                else
                {

                    var pageObj = (from node in xmlDoc.Descendants("Page") where node.Attribute("Id").Value == pageId select node).First();

                    pageData = new XDocument(pageObj);
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
                pageData = null;

            }
            return pageData;

        }
        /// <summary>
        /// checks if the entity type being validated is of a valid type
        /// </summary>
        /// <param name="entityName">name of the entity e.g person , attorney, date, judge etc.</param>
        /// <returns>true or false</returns>
        public static bool IsValidEntityType(string entityName)
        {
            try
            {
                var validEntities = new[] { "Attorney", "Company", "Firm", "Judge", "Organization", "Person", "TermOfArt" };

                // Matching ignores case under the current culture, so "judge" returns true. Null
                // or unlisted names return false.
                if (validEntities.Select(validEntity => String.Compare(validEntity, entityName, StringComparison.CurrentCultureIgnoreCase)).Any(comparison => comparison == 0))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
            return false;

        }

        public static NavigatorReturnDtoEventArgs GetNavigator(ICitation selectedCitation, int pageNumber, int totalCount)
        {
            try
            {
                // A missing citation yields null before Init is called. Otherwise the citation
                // URL, totalCount and pageNumber become Url, TotalNumber and Start.
                if (selectedCitation == null)
                    return null;

                var navigatorReturnDtoEventArgs = new NavigatorReturnDtoEventArgs { Url = selectedCitation.CiteUrl };

                navigatorReturnDtoEventArgs.Init();

                navigatorReturnDtoEventArgs.TotalNumber = totalCount;
                navigatorReturnDtoEventArgs.Start = pageNumber;
                navigatorReturnDtoEventArgs.SignalId = -2;
                navigatorReturnDtoEventArgs.CurrentAnalysisIndex = 0;

                return navigatorReturnDtoEventArgs;
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
            return null;
        }

        public static XDocument ResolveAnalysisData(XElement citeContextList, string displayName, string pageId)
        {
            try
            {
                var paneNotifierManager = new PaneNotifierManager();
                var xmlDoc = new XDocument(paneNotifierManager.ConfigurationDocument);
                // This query is lazy and only runs at pageObj.First() below. It throws if no Page
                // has this id.
                var pageObj = (from node in xmlDoc.Descendants("Page") where node.Attribute("Id").Value == pageId select node);

                var currentContext = new XDocument(citeContextList);
                if (currentContext != null)
                {
                    // First this selects the Data descendants of every ln-cite whose display
                    // attribute equals displayName. The next query then searches the first of
                    // these for nested Data elements whose Page attribute equals pageId. If either
                    // step finds nothing, the method returns null.
                    var relatedAnalysisSection = (from node in currentContext.Descendants("ln-cite") where node.Attribute("display").Value == displayName select node).Descendants("Data");
                    if (relatedAnalysisSection != null && relatedAnalysisSection.Count() > 0)
                    {
                        var linesection = (from node in relatedAnalysisSection.First().Descendants("Data") where node.Attribute("Page").Value == pageId select node);
                        if (linesection != null && linesection.Count() > 0)
                        {
                            var data = linesection.First();
                            // clone the datanode
                            var clonePage = pageObj.First();
                            // Each placeholder attribute holds the Id of a Datum, and it is
                            // replaced with that Datum's text. For example, Title="t1" with <Datum
                            // Id="t1">Cases</Datum> becomes Title="Cases". A missing Datum makes
                            // First() throw.
                            var tempId = clonePage.Attribute("Title").Value;
                            var analData = (from node in data.Descendants("Datum") where node.Attribute("Id").Value == tempId select node).First();

                            clonePage.Attribute("Title").Value = analData.Value;

                            tempId = clonePage.Attribute("ToolTip").Value;
                            analData = (from node in data.Descendants("Datum") where node.Attribute("Id").Value == tempId select node).First();

                            clonePage.Attribute("ToolTip").Value = analData.Value;


                            // Only the Url of the first Section is resolved. Other sections keep
                            // their placeholder ids.
                            var section = clonePage.Descendants("Section").First();

                            tempId = section.Attribute("Url").Value;
                            analData = (from node in data.Descendants("Datum") where node.Attribute("Id").Value == tempId select node).First();
                            section.Attribute("Url").Value = analData.Value;

                            // An Image attribute is optional. When present, its value is replaced
                            // by the string GetStringEncodedImage returns for it.
                            if (clonePage.Attribute("Image") != null)
                                clonePage.Attribute("Image").Value = paneNotifierManager.GetStringEncodedImage(clonePage.Attribute("Image").Value);

                            return new XDocument(clonePage);
                        }
                    }
                }
                return null;
            }
            catch
            {
                throw;
            }
        }

    }
}
