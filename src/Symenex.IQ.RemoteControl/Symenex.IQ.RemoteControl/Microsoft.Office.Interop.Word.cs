/*
 * Declares minimal COM-imported interfaces for a Word application, its document collection and a
 * single document. Each exposes only the property that Operations reads: the collection, its
 * count, or the document's full name.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word {
    [ComImport]
    [Guid("00020970-0000-0000-C000-000000000046")]
    public interface Application {
        Documents Documents {
            [DispId(6)]
            get;
        }

    }

    [ComImport]
    [Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document {
        string FullName {
            [DispId(29)]
            get;
        }

    }

    [ComImport]
    [Guid("0002096C-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
    public interface Documents : IEnumerable {
        int Count {
            [DispId(2)]
            get;
        }

    }
}
