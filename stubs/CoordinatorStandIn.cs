// Stand-in for the symenex coordinator service, a server that is not on these machines: it listens
// on localhost at CoordinatorClient's port, logs a line for each message and answers each event with its data.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Symenex.Service.Coordinator;

namespace Symenex.Stubs {
    public class CoordinatorStandIn {
        #region ATTRIBUTES_DEFINITION

        private readonly TcpListener _tcpListener = new TcpListener(IPAddress.Loopback, CoordinatorClient.Port);

        private readonly TextWriter _textWriterLog;

        #endregion ATTRIBUTES_DEFINITION

        #region CONSTRUCTORS

        /// <summary>
        ///   The log is locked while a line is written to it
        /// </summary>
        public CoordinatorStandIn(TextWriter textWriterLog) {
            _textWriterLog = textWriterLog;
        }

        #endregion CONSTRUCTORS

        #region METHODS

        /// <summary>
        ///   Runs the coordinator, logging to standard output, until it is stopped
        /// </summary>
        public static void Main() {
            new CoordinatorStandIn(Console.Out).Start();
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start() {
            _tcpListener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen() {
            while (true)
                new Thread(Serve) { IsBackground = true }.Start(_tcpListener.AcceptTcpClient());
        }

        private void Serve(object tcpClientObject) {
            var binaryFormatter = new BinaryFormatter { Binder = new CoordinatorClient.CoordinatorMessageBinder() };
            using (var tcpClient = (TcpClient)tcpClientObject) {
                try {
                    while (true) {
                        var message = (object[])binaryFormatter.Deserialize(tcpClient.GetStream());
                        var stringLine = String.Format("{0} {1} {2}", message);
                        var coordinatorData = message[3] as CoordinatorService.CoordinatorData;
                        if (coordinatorData != null)
                            stringLine += String.Format(" target={0} data={1}", coordinatorData.TargetId, String.Join(",", coordinatorData.Data));
                        lock (_textWriterLog) _textWriterLog.WriteLine(stringLine);
                        if (coordinatorData != null) binaryFormatter.Serialize(tcpClient.GetStream(), coordinatorData);
                    }
                }
                catch (Exception) {
                    // The client closed the connection
                }
            }
        }

        #endregion METHODS
    }
}
