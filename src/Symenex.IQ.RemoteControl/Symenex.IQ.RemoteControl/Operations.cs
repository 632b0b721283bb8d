/*
 * Operations holds a Word application and a document, both assigned through untyped properties.
 * Its public start, stop and show-pane methods each spawn a background thread and return at once.
 * Each thread builds a request (an operation string, optional parameters, and the document's full
 * name when one applies), and ComunicateWithSymenexApp sends it through a fresh CoordinatorClient,
 * retrying once. Every error on these paths is swallowed. ShowAvailable instead runs
 * synchronously: it locates a ribbon XML file near the assembly and gathers pane IDs and captions
 * from its Control and Pane elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Microsoft.Office.Interop.Word;
using Symenex.Load;
using Symenex.Ribbon.Common;
using Symenex.Service.Coordinator;

namespace Symenex.IQ.RemoteControl {
    [CreatedBySymenex(Comment = "Library of functions to interact with IQ framework")]
    public class Operations {
        #region ATTRIBUTES_DEFINITION

        /// <summary>
        /// Null until the Word property is assigned, and also null when the assigned object does
        /// not implement Application.
        /// </summary>
        private Application _applicationWord;

        private Document _document;

        #endregion ATTRIBUTES_DEFINITION

        #region CONSTRUCTORS

        [CreatedBySymenex(Comment = "Library of functions to interact with IQ framework")]
        public Operations() {
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES

        /// <summary>
        /// Typed as Object so callers need no reference to the interop types; the setter uses as,
        /// so an object of another type quietly stores null instead of throwing.
        /// </summary>
        public Object Word {
            get {
                return _applicationWord;
            }
            set {
                _applicationWord = value as Application;
            }
        }

        public Object Document {
            get {
                return _document;
            }
            set {
                _document = value as Document;
            }
        }

        #endregion PROPERTIES

        #region METHODS

        [CreatedBySymenex]
        public bool ActiveDocumentExists() {
            bool returnValue = false;
            // Short-circuit order lets Documents be read only once the application is known to be
            // non-null; a true result means Word has an open document, not that _document has been
            // set.
            if (_applicationWord != null && _applicationWord.Documents != null && _applicationWord.Documents.Count > 0)
                returnValue = true;
            return returnValue;
        }

        /// <summary>
        ///   Function to make it start proccesing selection change event of active document
        /// </summary>
        [CreatedBySymenex]
        public void StartProcessingSelectionChangeActiveDocument() {
            // Each call starts a new thread and returns immediately, so no result or exception
            // reaches the caller and successive calls are not ordered relative to each other.
            var threadStartProcessingSelectionChangeActiveDocument = new Thread(StartProcessingSelectionChangeActiveDocument_S);
            threadStartProcessingSelectionChangeActiveDocument.Start();
        }

        /// <summary>
        ///   Function to make it stop proccesing selection change event of active document
        /// </summary>
        [CreatedBySymenex]
        public void StopProcessingSelectionChangeActiveDocument() {
            var threadStopProcessingSelectionChangeActiveDocument = new Thread(StopProcessingSelectionChangeActiveDocument_S);
            threadStopProcessingSelectionChangeActiveDocument.Start();
        }

        /// <summary>
        ///   Function to make it start proccesing selection change event of all document
        /// </summary>
        [CreatedBySymenex]
        public void StartProcessingSelectionChangeAllDocuments() {
            var threadStartProcessingSelectionChangeAllDocuments = new Thread(StartProcessingSelectionChangeAllDocuments_S);
            threadStartProcessingSelectionChangeAllDocuments.Start();
        }

        /// <summary>
        ///   Function to make it stop proccesing selection change event of all documents
        /// </summary>
        [CreatedBySymenex]
        public void StopProcessingSelectionChangeAllDocuments() {
            var threadStopProcessingSelectionChangeAllDocuments = new Thread(StopProcessingSelectionChangeAllDocuments_S);
            threadStopProcessingSelectionChangeAllDocuments.Start();
        }

        private void StartProcessingSelectionChangeActiveDocument_S() {
            try {
                // With no document assigned the request is silently dropped; the FullName read
                // next, on the worker thread, becomes the request's TargetId.
                if (_document == null) return;
                var stringDocumentFullName = _document.FullName;
                // Sends to the Word application with the operation string as the only Data item,
                // since no parameters are passed.
                ComunicateWithSymenexApp(CoordinatorService.Application.Word, CoordinatorService.Operation.InteractVisualStudio, "StartProcessingSelectionChange", null, stringDocumentFullName);
            }
            catch (Exception) {
            }
        }

        private void StopProcessingSelectionChangeActiveDocument_S() {
            try {
                if (_document == null) return;
                var stringDocumentFullName = _document.FullName;
                ComunicateWithSymenexApp(CoordinatorService.Application.Word, CoordinatorService.Operation.InteractVisualStudio, "StopProcessingSelectionChange", null, stringDocumentFullName);
            }
            catch (Exception) {
            }
        }

        private void StartProcessingSelectionChangeAllDocuments_S() {
            try {
                // No document id is passed, so TargetId stays null; that is the only difference
                // from the active-document request.
                ComunicateWithSymenexApp(CoordinatorService.Application.Word, CoordinatorService.Operation.InteractVisualStudio, "StartProcessingSelectionChange", null);
            }
            catch (Exception) {
            }
        }

        private void StopProcessingSelectionChangeAllDocuments_S() {
            try {
                ComunicateWithSymenexApp(CoordinatorService.Application.Word, CoordinatorService.Operation.InteractVisualStudio, "StopProcessingSelectionChange", null);
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Takes object so it can serve as a ParameterizedThreadStart; unlike the selection
        /// requests it targets the Iq application and sends the pane ID after "OpenPane".
        /// </summary>
        private void ShowPane(object paneID) {
            try {
                if (_document == null) return;
                var stringDocumentFullName = _document.FullName;
                ComunicateWithSymenexApp(CoordinatorService.Application.Iq, CoordinatorService.Operation.InteractVisualStudio, "OpenPane", new List<string> { paneID.ToString() }, stringDocumentFullName);
            }
            catch (Exception) {
            }
        }

        [CreatedBySymenex]
        public void ShowPane(string paneID) {
            // The method group resolves to the private object overload, because only that
            // signature converts to ParameterizedThreadStart; paneID arrives there through Start.
            var threadShowPane = new Thread(ShowPane);
            threadShowPane.Start(paneID);
        }

        /// <summary>
        /// Unlike the other public methods this runs on the caller's thread and re-reads the ribbon
        /// XML on every call.
        /// </summary>
        public SortedList ShowAvailable() {
            return GetAvailablePanes();
        }

        #region HELPER_METHODS

        /// <summary>
        /// SortedList keeps entries ordered by pane ID; Control entries are added before Pane
        /// entries, and an ID appearing in both makes Add throw, which propagates out of
        /// ShowAvailable.
        /// </summary>
        private static SortedList GetAvailablePanes() {
            var returnValue = new SortedList();

            var xmlRibbon = GetRibbonXml();
            const string stringNodeNameControl = "Control";
            GetPaneIdsAndCaptions(xmlRibbon, stringNodeNameControl, returnValue);

            // Get dynamic panes
            const string stringNodeNamePane = "Pane";
            GetPaneIdsAndCaptions(xmlRibbon, stringNodeNamePane, returnValue);
            return returnValue;
        }

        private static void GetPaneIdsAndCaptions(XmlDocument xmlDocument, string stringNodeName, IDictionary returnValue) {
            var listXmlNodesControl = Helpers.GetNodes(xmlDocument.DocumentElement, stringNodeName);
            foreach (var xmlNode in listXmlNodesControl) {
                // Nodes without an attribute collection are skipped, but an element that lacks ID
                // or Caption throws when .Value is read on the null attribute.
                if (xmlNode.Attributes == null) continue;
                var xmlAttributeID = xmlNode.Attributes["ID"];
                var xmlAttributeCaption = xmlNode.Attributes["Caption"];
                returnValue.Add(xmlAttributeID.Value, xmlAttributeCaption.Value);
            }
        }

        private static XmlDocument GetRibbonXml() {
            var xmlDocument = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            xmlDocument.XmlResolver = null;
            // CodeBase is a file URI; Uri.LocalPath turns it into an ordinary file system path, so
            // its directory can be searched.
            var codeBase = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            var stringDirectoryWithLibrary = Path.GetDirectoryName(codeBase);
            if (!String.IsNullOrEmpty(stringDirectoryWithLibrary)) {
                //Look for xml in the same directory as the library
                var stringXmlFiles = Directory.GetFiles(stringDirectoryWithLibrary, "SymenexEE.xml");
                if (stringXmlFiles.Length > 0) {
                    xmlDocument.Load(stringXmlFiles[0]);
                }
                else {
                    //Look for xml in the parent directory   
                    var directoryInfoSearch = new DirectoryInfo(stringDirectoryWithLibrary);
                    if (directoryInfoSearch.Parent != null) {
                        stringDirectoryWithLibrary = directoryInfoSearch.Parent.FullName;
                        // This fallback searches the parent and all its subdirectories, so it can
                        // pick up a copy in a sibling folder; when several match, the first one
                        // GetFiles returns is loaded.
                        stringXmlFiles = Directory.GetFiles(stringDirectoryWithLibrary, "SymenexEE.xml", SearchOption.AllDirectories);
                        if (stringXmlFiles.Length > 0) {
                            xmlDocument.Load(stringXmlFiles[0]);
                        }
                    }
                }
            }
            // When no file is found, the document is returned empty, with no DocumentElement.
            return xmlDocument;
        }

        #endregion HELPER_METHODS

        /// <summary>
        /// Overload for requests that carry no target document id.
        /// </summary>
        private static List<string> ComunicateWithSymenexApp(CoordinatorService.Application symenexApplication, CoordinatorService.Operation symenexOperation, string stringTargetOperationType, List<string> listParameters) {
            return ComunicateWithSymenexApp(symenexApplication, symenexOperation, stringTargetOperationType, listParameters, null);
        }

        /// <summary>
        ///   Main function to comunicate with other released applications of symenex
        /// </summary>
        /// <param name="symenexApplication"> .NET Symenex application object </param>
        /// <param name="symenexOperation"> .NET Symenex application operation executed </param>
        /// <param name="stringTargetOperationType"> string type to indicate which kind of operation will be executed </param>
        /// <param name="listParameters"> string list containing parameters for the operation </param>
        /// <param name="stringDocumentTargetId"> Target document id(s) to be sent if needed </param>
        /// <returns> The data returned after the operation was performed as a list containing 0 or more strings </returns>
        private static List<string> ComunicateWithSymenexApp(CoordinatorService.Application symenexApplication, CoordinatorService.Operation symenexOperation, string stringTargetOperationType, List<string> listParameters, string stringDocumentTargetId) {
            // Stays null when both attempts fail; every caller in this class discards the result
            // anyway.
            List<string> returnValue = null;
            try {
                returnValue = ComunicateWithSymenexAppDetail(symenexApplication, symenexOperation, stringTargetOperationType, listParameters, stringDocumentTargetId);
            }
            catch (Exception) {
                // One retry after a half-second pause; a second failure is swallowed, so the
                // caller sees only null.
                Thread.Sleep(500);
                try {
                    returnValue = ComunicateWithSymenexAppDetail(symenexApplication, symenexOperation, stringTargetOperationType, listParameters, stringDocumentTargetId);
                }
                catch (Exception) {
                }
            }
            return returnValue;
        }

        private static List<string> ComunicateWithSymenexAppDetail(CoordinatorService.Application symenexApplication, CoordinatorService.Operation symenexOperation, string stringTargetOperationType, List<string> listParameters, string stringDocumentTargetId) {
            var coordinatorData = new CoordinatorService.CoordinatorData {
                TargetId = stringDocumentTargetId,
                TargetApplication = symenexApplication,
                TargetOperation = symenexOperation
            };


            // Ensures Data is a list before the operation string is added, whatever the
            // constructor left there.
            if (coordinatorData.Data == null) coordinatorData.Data = new List<string>();
            // The operation string is always the first item, followed by any parameters; for
            // example, ShowPane sends "OpenPane" followed by the pane ID.
            coordinatorData.Data.Add(stringTargetOperationType);

            // Null and empty parameter lists are treated alike: both add nothing after the
            // operation string.
            if (listParameters != null && listParameters.Count > 0) {
                coordinatorData.Data.AddRange(listParameters);
            }
            // A new client is created for each request, so no connection or subscription is shared
            // between calls or threads.
            var coordinatorClient = new CoordinatorClient();
            // The client subscribes to the same application and operation pair it is about to send
            // to; if the send throws, the unsubscribe and close below are skipped.
            coordinatorClient.Subscribe(symenexApplication, symenexOperation);

            // Passed by ref, so the callee can replace coordinatorData; the Data returned below is
            // whatever the reply holds.
            coordinatorClient.SendCoordinatorEvent(ref coordinatorData);

            coordinatorClient.Unsubscribe(symenexApplication, symenexOperation);
            coordinatorClient.CloseCommunication();
            coordinatorClient = null;
            return coordinatorData.Data;
        }

        #endregion METHODS
    }
}
