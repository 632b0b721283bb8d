/*
 * Tests Operations and Helpers.GetNodes against WordStandIn objects and a single
 * CoordinatorStandIn shared by the whole class, which logs each message it receives into one
 * StringWriter. Tests that send events take a snapshot of the log text before acting and look only
 * at what is appended after it, so lines left by earlier tests are ignored. Positive checks poll
 * the log with a ten-second bound, while the negative check waits a fixed second and then looks
 * for the absence of any event line.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Symenex.Ribbon.Common;
using Symenex.Stubs;
using Xunit;

namespace Symenex.IQ.RemoteControl.Tests {
    public class OperationsTests {
        #region ATTRIBUTES_DEFINITION

        /// <summary>
        /// The coordinator locks this same object around each WriteLine, and CoordinatorLog takes
        /// the same lock, so a read never overlaps a write.
        /// </summary>
        private static readonly StringWriter StringWriterCoordinatorLog = new StringWriter();

        #endregion ATTRIBUTES_DEFINITION

        #region CONSTRUCTORS

        /// <summary>
        /// The static constructor runs once, before the class is first used, so the listener binds
        /// the coordinator port only once however many tests run.
        /// </summary>
        static OperationsTests() {
            new CoordinatorStandIn(StringWriterCoordinatorLog).Start();
        }

        #endregion CONSTRUCTORS

        #region METHODS

        [Fact]
        public void ShowAvailableListsControlsAndPanesOfTheRibbonSortedById() {
            var sortedListPanes = new Operations().ShowAvailable();
            // Turning each entry into key=value lets Assert.Equal compare the whole sequence,
            // order included, which is how sorting by id is checked.
            var listPanes = sortedListPanes.Cast<DictionaryEntry>().Select(dictionaryEntry => dictionaryEntry.Key + "=" + dictionaryEntry.Value);
            Assert.Equal(new[] { "PaneDocuments=Documents", "PaneDynamic=Dynamic", "PaneSelection=Selection" }, listPanes);
        }

        [Fact]
        public void GetNodesFindsNoNodesWithoutRootElement() {
            // A new XmlDocument has no root, so DocumentElement is null and GetNodes returns its
            // empty list before any SelectNodes call.
            Assert.Empty(Helpers.GetNodes(new XmlDocument().DocumentElement, "Control"));
        }

        [Fact]
        public void ActiveDocumentExistsOnlyOnceWordHasADocumentOpen() {
            var operations = new Operations();
            // Three states are checked in order: no Word, then Word with no document, then one
            // document open.
            Assert.False(operations.ActiveDocumentExists());
            var wordStandIn = new WordStandIn();
            operations.Word = wordStandIn;
            Assert.False(operations.ActiveDocumentExists());
            // The document is only added to the WordStandIn's Documents; Operations.Document is
            // never set in this test.
            wordStandIn.Open("/documents/Report.docx");
            Assert.True(operations.ActiveDocumentExists());
        }

        [Fact]
        public void ShowPaneAsksIqToOpenThePaneForTheActiveDocument() {
            var operations = OperationsWithDocument("/documents/ShowPane.docx");
            // A logged line is the call name, application and operation, then TargetId and Data
            // joined by commas, so data=OpenPane,PaneSelection means Data held those two strings.
            AssertReachCoordinator(() => operations.ShowPane("PaneSelection"),
                "SendCoordinatorEvent Iq InteractVisualStudio target=/documents/ShowPane.docx data=OpenPane,PaneSelection");
        }

        [Fact]
        public void StartAndStopProcessingSelectionChangeActiveDocumentTargetItsFullName() {
            var operations = OperationsWithDocument("/documents/Active.docx");
            AssertReachCoordinator(() => {
                    operations.StartProcessingSelectionChangeActiveDocument();
                    operations.StopProcessingSelectionChangeActiveDocument();
                },
                "SendCoordinatorEvent Word InteractVisualStudio target=/documents/Active.docx data=StartProcessingSelectionChange",
                "SendCoordinatorEvent Word InteractVisualStudio target=/documents/Active.docx data=StopProcessingSelectionChange");
        }

        [Fact]
        public void StartAndStopProcessingSelectionChangeAllDocumentsHaveNoTarget() {
            var operations = OperationsWithDocument("/documents/All.docx");
            AssertReachCoordinator(() => {
                    operations.StartProcessingSelectionChangeAllDocuments();
                    operations.StopProcessingSelectionChangeAllDocuments();
                },
                "SendCoordinatorEvent Word InteractVisualStudio target= data=StartProcessingSelectionChange",
                "SendCoordinatorEvent Word InteractVisualStudio target= data=StopProcessingSelectionChange");
        }

        [Fact]
        public void WithoutActiveDocumentShowPaneAndActiveDocumentOperationsSendNothing() {
            var operations = new Operations { Word = new WordStandIn() };
            var stringLogBefore = CoordinatorLog();
            operations.ShowPane("PaneSelection");
            operations.StartProcessingSelectionChangeActiveDocument();
            operations.StopProcessingSelectionChangeActiveDocument();
            // No line is expected, so there is nothing to poll for; a fixed second gives any send
            // time to be logged.
            Thread.Sleep(1000);
            Assert.DoesNotContain(NewLines(stringLogBefore), stringLine => stringLine.StartsWith("SendCoordinatorEvent"));
        }

        private static Operations OperationsWithDocument(string stringDocumentFullName) {
            var wordStandIn = new WordStandIn();
            return new Operations { Document = wordStandIn.Open(stringDocumentFullName), Word = wordStandIn };
        }

        /// <summary>
        ///   Runs the operations, which send from threads of their own, and waits, bounded, for the lines they must log
        /// </summary>
        private static void AssertReachCoordinator(Action actionOperations, params string[] stringLines) {
            var stringLogBefore = CoordinatorLog();
            actionOperations();
            var stopwatch = Stopwatch.StartNew();
            // Except treats the expected lines as a set, so neither their order nor duplicates are
            // checked; the loop stops once all appear or 10000 ms pass.
            while (stringLines.Except(NewLines(stringLogBefore)).Any() && stopwatch.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
            // After a timeout, this fails and reports the lines that never arrived.
            Assert.Empty(stringLines.Except(NewLines(stringLogBefore)));
        }

        private static string CoordinatorLog() {
            lock (StringWriterCoordinatorLog) return StringWriterCoordinatorLog.ToString();
        }

        private static string[] NewLines(string stringLogBefore) {
            // Cutting at the snapshot's length works because the log only grows; for example, if
            // the snapshot held "a\n" and the log is now "a\nb\n" with NewLine "\n", the split
            // gives just "b", RemoveEmptyEntries dropping the empty piece after the last break.
            return CoordinatorLog().Substring(stringLogBefore.Length).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion METHODS
    }
}
