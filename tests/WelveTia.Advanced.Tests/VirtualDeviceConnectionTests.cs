using System;
using System.Collections.Generic;
using WelveTia.Advanced;
using Xunit;

namespace WelveTia.Advanced.Tests
{
    public class VirtualDeviceConnectionTests
    {
        [Fact]
        public void OpenConnectAndCloseRaiseEachStateOnce()
        {
            PlcDeviceConnection connection = new VirtualDevice().CreateConnection();
            var states = new List<PlcDeviceConnectionState>();
            var notified = new List<PlcDeviceConnectionState>();
            EventHandler<PlcNotifications.PlcDeviceConnectionStateChangedEventArgs> global = (sender, e) =>
            {
                if (e.Connection == connection) notified.Add(e.NewState);
            };
            connection.StateChanged += (sender, e) => states.Add(e.NewState);
            PlcNotifications.ConnectionStateChanged += global;
            try
            {
                connection.Open();
                connection.Connect();
                Assert.True(connection.IsConnected);
                connection.Close();
            }
            finally
            {
                PlcNotifications.ConnectionStateChanged -= global;
            }

            var expected = new[]
            {
                PlcDeviceConnectionState.Opening, PlcDeviceConnectionState.Opened,
                PlcDeviceConnectionState.Connecting, PlcDeviceConnectionState.Connected,
                PlcDeviceConnectionState.Closing, PlcDeviceConnectionState.Closed,
            };
            Assert.Equal(string.Join(",", expected), string.Join(",", states));
            Assert.Equal(string.Join(",", expected), string.Join(",", notified));
            Assert.False(connection.IsConnected);
        }

        [Fact]
        public void ClosedOrDisposedConnectionRefusesWork()
        {
            var device = new VirtualDevice();
            PlcDeviceConnection connection = device.CreateConnection();
            Assert.Same(connection, device.CreateConnection(false));

            connection.Open();
            connection.Close();
            Assert.Throws<InvalidOperationException>(() => connection.ReadNodes(new PlcDataNode[0]));
            Assert.NotSame(connection, device.CreateConnection(false));

            connection.Dispose();
            Assert.Throws<ObjectDisposedException>(() => connection.Open());
        }

        [Fact]
        public void ClearingTheChildNodesReleasesEachOfThem()
        {
            var root = new Node();
            var children = new[] { new Node(), new Node(), new Node() };
            foreach (var child in children) root.Nodes.Add(child);

            root.Nodes.Clear();

            Assert.All(children, child => Assert.Null(child.Parent));
        }

        [Fact]
        public void ReplacingAChildNodeKeepsTheOthers()
        {
            var root = new Node();
            var children = new[] { new Node(), new Node() };
            foreach (var child in children) root.Nodes.Add(child);
            var replacement = new Node();

            root.Nodes[0] = replacement;

            Assert.Equal(new PlcDataNode[] { replacement, children[1] }, root.Nodes);
            Assert.Null(children[0].Parent);
            Assert.Same(root, replacement.Parent);
        }

        private sealed class Node : PlcDataNode
        {
            public override PlcType Type => null;

            public override object Value { get; set; }
        }
    }
}
