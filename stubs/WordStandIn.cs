// Stand-in for Microsoft Word, a host program that is not on these machines: an application
// holding the documents opened on it, with only what Operations calls.
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;

namespace Symenex.Stubs {
    public class WordStandIn : Application {
        #region ATTRIBUTES_DEFINITION

        private readonly DocumentsStandIn _documents = new DocumentsStandIn();

        #endregion ATTRIBUTES_DEFINITION

        #region PROPERTIES

        public Documents Documents {
            get {
                return _documents;
            }
        }

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        ///   Function to open a document by name; the last one opened is the active one
        /// </summary>
        public Document Open(string stringDocumentFullName) {
            // Reads no file, unlike Word's Documents.Open; only the name is kept.
            var document = new DocumentStandIn(stringDocumentFullName);
            _documents.Add(document);
            return document;
        }

        #endregion METHODS
    }

    public class DocumentsStandIn : List<Document>, Documents {
    }

    public class DocumentStandIn : Document {
        public DocumentStandIn(string stringDocumentFullName) {
            FullName = stringDocumentFullName;
        }

        public string FullName { get; }
    }
}
