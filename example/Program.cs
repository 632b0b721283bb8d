/*
 * Drives each public call of Operations once from the command line: the first argument is a pane
 * id, the rest are document names opened on a WordStandIn, and each result is written to standard
 * output.
 */
using System;
using System.Collections;
using System.Linq;
using Symenex.IQ.RemoteControl;
using Symenex.Stubs;

namespace Symenex.Example {
    /// <summary>
    ///   Does Word's part, as a macro would: Example.exe PANE_ID [DOCUMENT...]
    /// </summary>
    public static class Program {
        public static void Main(string[] args) {
            var operations = new Operations();
            var wordStandIn = new WordStandIn();
            // Each open overwrites Document, so the last name given is the one kept; with only a
            // pane id, no document is opened.
            foreach (var stringDocumentFullName in args.Skip(1))
                operations.Document = wordStandIn.Open(stringDocumentFullName);
            operations.Word = wordStandIn;

            Console.WriteLine(operations.ActiveDocumentExists());
            foreach (DictionaryEntry dictionaryEntryPane in operations.ShowAvailable())
                Console.WriteLine("{0} {1}", dictionaryEntryPane.Key, dictionaryEntryPane.Value);

            // args[0] is read without a check, so at least the pane id must be passed.
            operations.ShowPane(args[0]);
            operations.StartProcessingSelectionChangeActiveDocument();
            operations.StopProcessingSelectionChangeActiveDocument();
            operations.StartProcessingSelectionChangeAllDocuments();
            operations.StopProcessingSelectionChangeAllDocuments();
        }
    }
}
