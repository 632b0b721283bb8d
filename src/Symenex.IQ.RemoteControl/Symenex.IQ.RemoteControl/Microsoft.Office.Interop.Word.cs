using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word {
    [ComImport]
    [Guid("0002096C-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
    [TypeIdentifier]
    public interface Documents : IEnumerable {
        int Count {
            [DispId(2)]
            get;
        }

    }
}
