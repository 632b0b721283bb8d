using System.Collections;
using System.Linq;
using System.Xml;
using Symenex.Ribbon.Common;
using Xunit;

namespace Symenex.IQ.RemoteControl.Tests {
    public class OperationsTests {
        #region METHODS

        [Fact]
        public void ShowAvailableListsControlsAndPanesOfTheRibbonSortedById() {
            var sortedListPanes = new Operations().ShowAvailable();
            var listPanes = sortedListPanes.Cast<DictionaryEntry>().Select(dictionaryEntry => dictionaryEntry.Key + "=" + dictionaryEntry.Value);
            Assert.Equal(new[] { "PaneDocuments=Documents", "PaneDynamic=Dynamic", "PaneSelection=Selection" }, listPanes);
        }

        [Fact]
        public void GetNodesFindsNoNodesWithoutRootElement() {
            Assert.Empty(Helpers.GetNodes(new XmlDocument().DocumentElement, "Control"));
        }

        #endregion METHODS
    }
}
