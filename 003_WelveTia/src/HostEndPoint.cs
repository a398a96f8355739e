using System;
using System.Net;
using System.Net.Sockets;
using WelveTia.Advanced;

/// <summary>
/// Endpoint addressed by host name; until resolved it holds IPAddress.Any as a marker meaning "not
/// resolved yet".
/// </summary>
internal sealed class HostEndPoint : IPDeviceEndPoint
{
    private string hostName;

    public HostEndPoint(string parHostName) : base(IPAddress.Any)
    {
        SetHostName(parHostName);
    }

    public HostEndPoint(string parHostName, int parRack) : base(IPAddress.Any, parRack)
    {
        SetHostName(parHostName);
    }

    public HostEndPoint(string parHostName, int parRack, int parSlot) : base(IPAddress.Any, parRack, parSlot)
    {
        SetHostName(parHostName);
    }

    public override IPAddress Address
    {
        get
        {
            IPAddress address = base.Address;
            // Resolves through DNS on first read and caches the first IPv4 address; if none
            // exists, Any is returned and lookup repeats on the next read.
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

    public string GetHostName()
    {
        return hostName;
    }

    public void ChangeHostName(string parHostName)
    {
        ArgumentGuard.ValidateNotEmpty(parHostName, StringResolver.GetString(1496445213));

        // The case-insensitive comparison means only a real change of name discards the cached
        // address.
        if (!hostName.Equals(parHostName, StringComparison.OrdinalIgnoreCase))
        {
            hostName = parHostName;
            if (ReferenceEquals(base.Address, IPAddress.Any))
            {
                RaiseChanged();
                return;
            }
            // Putting back the Any marker makes the next Address read resolve the new name.
            base.Address = IPAddress.Any;
        }
    }

    /// <summary>
    /// Clears the cached address so the next read resolves again, for example after a DNS change.
    /// </summary>
    public void ResetAddress()
    {
        base.Address = IPAddress.Any;
    }

    public override int GetHashCode()
    {
        // Mixes in the host name so that unresolved endpoints with different names hash
        // differently.
        return base.GetHashCode() ^ hostName.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format(StringResolver.GetString(1496445201), hostName, base.ToString());
    }

    private void SetHostName(string parHostName)
    {
        ArgumentGuard.ValidateNotEmpty(parHostName, StringResolver.GetString(1496445184));
        // The name is trimmed when set here, but ChangeHostName stores its argument untrimmed.
        hostName = parHostName.Trim();
    }
}
