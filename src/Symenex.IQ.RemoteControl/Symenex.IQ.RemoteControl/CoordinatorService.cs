using System;
using System.Collections.Generic;

namespace Symenex.Service.Coordinator {
    /// <summary>
    ///   Types shared by the symenex coordinator service and its clients
    /// </summary>
    public static class CoordinatorService {
        /// <summary>
        /// Enum values are serialized as numbers, so reordering members changes their meaning for
        /// the peer.
        /// </summary>
        public enum Application {
            Word,
            Iq
        }

        public enum Operation {
            InteractVisualStudio
        }

        /// <summary>
        ///   Event sent through the coordinator to the target application, and its answer
        /// </summary>
        [Serializable]
        public class CoordinatorData {
            public string TargetId { get; set; }

            public Application TargetApplication { get; set; }

            public Operation TargetOperation { get; set; }

            /// <summary>
            /// The command first, then its arguments, as in OpenPane, PaneSelection.
            /// </summary>
            public List<string> Data { get; set; }
        }
    }
}
