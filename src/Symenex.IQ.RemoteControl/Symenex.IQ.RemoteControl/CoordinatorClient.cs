using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Symenex.Service.Coordinator {
    /// <summary>
    ///   Client of the symenex coordinator service, which hands events to the other symenex applications
    /// </summary>
    public class CoordinatorClient {
        #region ATTRIBUTES_DEFINITION

        /// <summary>
        ///   Port on localhost where the coordinator service listens
        /// </summary>
        public const int Port = 47613;

        /// <summary>
        /// The binder acts only on reading, so an answer deserialized in SendCoordinatorEvent can
        /// only be built from the coordinator's message types.
        /// </summary>
        private readonly BinaryFormatter _binaryFormatter = new BinaryFormatter { Binder = new CoordinatorMessageBinder() };

        private readonly TcpClient _tcpClient;

        #endregion ATTRIBUTES_DEFINITION

        #region CONSTRUCTORS

        /// <summary>
        ///   Connects to the coordinator service; throws when none listens
        /// </summary>
        public CoordinatorClient() {
            // One connection serves every call until CloseCommunication.
            _tcpClient = new TcpClient("localhost", Port);
        }

        #endregion CONSTRUCTORS

        #region METHODS

        /// <summary>
        /// Subscribe and Unsubscribe read no answer from the stream.
        /// </summary>
        public void Subscribe(CoordinatorService.Application symenexApplication, CoordinatorService.Operation symenexOperation) {
            Send("Subscribe", symenexApplication, symenexOperation, null);
        }

        public void Unsubscribe(CoordinatorService.Application symenexApplication, CoordinatorService.Operation symenexOperation) {
            Send("Unsubscribe", symenexApplication, symenexOperation, null);
        }

        /// <summary>
        ///   Function to send an event and wait for the coordinator's answer, which replaces it
        /// </summary>
        public void SendCoordinatorEvent(ref CoordinatorService.CoordinatorData coordinatorData) {
            Send("SendCoordinatorEvent", coordinatorData.TargetApplication, coordinatorData.TargetOperation, coordinatorData);
            // Blocks until a whole answer arrives; an answer that is not CoordinatorData throws
            // InvalidCastException.
            coordinatorData = (CoordinatorService.CoordinatorData)_binaryFormatter.Deserialize(_tcpClient.GetStream());
        }

        public void CloseCommunication() {
            // Any call on this client after closing throws.
            _tcpClient.Close();
        }

        /// <summary>
        ///   Every message is the name of the call, the application, the operation and the event data or null
        /// </summary>
        private void Send(params object[] message) {
            _binaryFormatter.Serialize(_tcpClient.GetStream(), message);
        }

        #endregion METHODS

        /// <summary>
        ///   Binds only the types of the coordinator's messages, so that no other type is created from the data read
        /// </summary>
        public class CoordinatorMessageBinder : SerializationBinder {
            /// <summary>
            /// Enums and the list inside CoordinatorData are listed too, since the formatter binds
            /// every type it reads, not only the outer one.
            /// </summary>
            private static readonly Type[] _arrayMessageTypes = { typeof(List<string>), typeof(CoordinatorService.CoordinatorData), typeof(CoordinatorService.Application), typeof(CoordinatorService.Operation) };

            public override Type BindToType(string assemblyName, string typeName) {
                // Matches by full type name only and ignores the assembly name.
                foreach (var messageType in _arrayMessageTypes)
                    if (messageType.FullName == typeName) return messageType;
                // Throws rather than returning null, because null would let the formatter resolve
                // the named type itself.
                throw new SerializationException("Not a type of the coordinator's messages: " + typeName);
            }
        }
    }
}
