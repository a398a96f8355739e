/*
 * An end point named by host name, written after the core's HostEndPoint: until the name is
 * resolved it holds IPAddress.Any, and the first read of Address resolves it.
 */
using System.Net;
using System.Net.Sockets;

namespace Welrator.Advanced
{
    internal sealed class HostDeviceEndPoint : IPDeviceEndPoint
    {
        private string hostName;

        public HostDeviceEndPoint(string hostName) : base(IPAddress.Any)
        {
            ArgumentGuard.ValidateNotEmpty(hostName, "hostName");
            this.hostName = hostName.Trim();
        }

        public override IPAddress Address
        {
            get
            {
                IPAddress address = base.Address;
                // Resolves through DNS on first read and keeps the first IPv4 address; if none
                // exists, Any is returned and the lookup repeats on the next read.
                if (ReferenceEquals(address, IPAddress.Any))
                {
                    foreach (IPAddress candidate in Dns.GetHostEntry(hostName).AddressList)
                    {
                        if (candidate.AddressFamily == AddressFamily.InterNetwork)
                        {
                            address = candidate;
                            base.Address = address;
                            break;
                        }
                    }
                }
                return address;
            }
            set
            {
                base.Address = value;
            }
        }
    }
}
