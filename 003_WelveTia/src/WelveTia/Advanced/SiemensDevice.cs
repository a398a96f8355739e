/*
 * Represents an S7 controller. The constructors turn an address or host name, rack and slot into
 * an endpoint, and the device type may change that endpoint's default slot. GetInfo and
 * GetBlocksCore each open a short-lived connection. Data blocks are cached one SiemensBlockInfo per
 * operand in a dictionary guarded by syncRoot, so GetBlockCore and GetBlocksCore hand out the same
 * object for the same block. Initialize must run on every construction path before the cache is
 * touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using WelveTia.Advanced;

namespace WelveTia.Advanced
{
    public class SiemensDevice : PlcDevice
    {
        /// <summary>
        /// The address constructors chain here, so they also get S7300_400 as the type and a ready
        /// block cache.
        /// </summary>
        public SiemensDevice()
        {
            this.type = WelratorDeviceType.S7300_400;
            this.Initialize();
            PlcTrace.TraceEnter<SiemensDevice>(Array.Empty<object>());
        }

        /// <summary>
        /// Passes rack 0, and the next constructor then adds slot 2.
        /// </summary>
        public SiemensDevice(string addressOrHostName) : this(addressOrHostName, 0)
        {
            PlcTrace.TraceEnter<SiemensDevice>(new object[]
            {
                addressOrHostName
            });
        }

        public SiemensDevice(string addressOrHostName, int rack) : this(addressOrHostName, rack, 2)
        {
            PlcTrace.TraceEnter<SiemensDevice>(new object[]
            {
                addressOrHostName,
                rack
            });
        }

        public SiemensDevice(string addressOrHostName, int rack, int slot) : this()
        {
            // An empty address fails before any endpoint is built.
            ArgumentGuard.ValidateNotEmpty(addressOrHostName, StringResolver.GetString(-1445227042));
            IPAddress ipaddress = null;
            IPDeviceEndPoint ipdeviceEndPoint;
            // A literal IP address becomes an IPDeviceEndPoint. Any other text is kept as a host
            // name in a HostEndPoint.
            if (IPAddress.TryParse(addressOrHostName, out ipaddress))
            {
                ipdeviceEndPoint = new IPDeviceEndPoint(ipaddress);
            }
            else
            {
                ipdeviceEndPoint = new HostEndPoint(addressOrHostName);
            }
            // Rack 0 and slot 2 are the chained defaults, so only other values are written to the
            // endpoint. For example, rack 0 with slot 1 sets only Slot.
            if (rack != 0)
            {
                ipdeviceEndPoint.Rack = rack;
            }
            if (slot != 2)
            {
                ipdeviceEndPoint.Slot = slot;
            }
            this.EndPoint = ipdeviceEndPoint;
            PlcTrace.TraceEnter<SiemensDevice>(new object[]
            {
                addressOrHostName,
                rack,
                slot
            });
        }

        public SiemensDevice(string addressOrHostName, WelratorDeviceType type) : this(addressOrHostName, type, 0)
        {
            PlcTrace.TraceEnter<SiemensDevice>(new object[]
            {
                addressOrHostName,
                type
            });
        }

        public SiemensDevice(string addressOrHostName, WelratorDeviceType type, int rack) : this(addressOrHostName, type, rack, 2)
        {
            PlcTrace.TraceEnter<SiemensDevice>(new object[]
            {
                addressOrHostName,
                type,
                rack
            });
        }

        public SiemensDevice(string addressOrHostName, WelratorDeviceType type, int rack, int slot) : this(addressOrHostName, rack, slot)
        {
            // The type is set after the address constructor has stored the endpoint, so
            // AdjustEndPoint can act on it. For example, S71500 gives the endpoint a default slot
            // of 1.
            this.type = type;
            this.AdjustEndPoint();
            PlcTrace.TraceEnter<SiemensDevice>(new object[]
            {
                addressOrHostName,
                rack,
                slot
            });
        }

        /// <summary>
        /// This path does not chain to the parameterless constructor, so it sets the type and calls
        /// Initialize itself.
        /// </summary>
        public SiemensDevice(PlcDeviceEndPoint endPoint) : base(endPoint)
        {
            this.type = WelratorDeviceType.S7300_400;
            this.Initialize();
            PlcTrace.TraceEnter<SiemensDevice>(new object[]
            {
                endPoint
            });
        }

        public SiemensDevice(PlcDeviceEndPoint endPoint, WelratorDeviceType type) : base(endPoint)
        {
            this.type = type;
            // AdjustEndPoint reads only EndPoint and type, so running it before Initialize does
            // not touch the cache.
            this.AdjustEndPoint();
            this.Initialize();
            PlcTrace.TraceEnter<SiemensDevice>(new object[]
            {
                endPoint,
                type
            });
        }

        public WelratorChannelType ChannelType
        {
            get
            {
                return this.channelType;
            }
            set
            {
                this.channelType = value;
            }
        }

        public WelratorDeviceOptions Options
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
            }
        }

        public WelratorDeviceType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                // Setting the same type again does nothing. A new type runs AdjustEndPoint against
                // the current endpoint.
                if (this.type != value)
                {
                    this.type = value;
                    this.AdjustEndPoint();
                }
            }
        }

        public override IPlcDeviceInfo GetInfo()
        {
            IPlcDeviceInfo result;
            // The using block disposes the connection even when Connect or GetDeviceInfo throws.
            using (SiemensDeviceConnection welratorDeviceConnection = (SiemensDeviceConnection)this.CreateConnection(true))
            {
                welratorDeviceConnection.Connect();
                result = welratorDeviceConnection.GetDeviceInfo();
            }
            return result;
        }

        /// <summary>
        /// Picks one of three format strings depending on whether Name and EndPoint are present.
        /// With neither, only the type name is returned.
        /// </summary>
        public override string ToString()
        {
            string name = base.Name;
            string str = this.type.ToString();
            if (this.EndPoint == null)
            {
                if (string.IsNullOrEmpty(name))
                {
                    return str;
                }
                return string.Format(StringResolver.GetString(-1445216442), name, str);
            }
            else
            {
                if (string.IsNullOrEmpty(name))
                {
                    return string.Format(StringResolver.GetString(-1445216426), str, this.EndPoint);
                }
                return string.Format(StringResolver.GetString(-1445216409), name, str, this.EndPoint);
            }
        }

        protected override PlcDeviceConnection CreateConnectionCore()
        {
            PlcTrace.LogVerboseFormat(StringResolver.GetString(-1445227018), Array.Empty<object>());
            return new SiemensDeviceConnection(this);
        }

        protected override PlcBlockInfo GetBlockCore(PlcOperand operand)
        {
            ArgumentGuard.ValidateNotNull(operand, StringResolver.GetString(-1445219908), false);
            // Only data-block operands are accepted.
            if (operand.Type != PlcOperandType.DataBlock)
            {
                throw new ArgumentException(StringResolver.GetString(-1445226997));
            }
            SiemensBlockInfo block = null;
            object obj = this.syncRoot;
            lock (obj)
            {
                // The first request for an operand creates and caches its block, and later
                // requests reuse it.
                if (!this.blocks.TryGetValue(operand, out block))
                {
                    block = new SiemensBlockInfo(this, operand);
                    this.blocks.Add(operand, block);
                }
            }
            // Refresh runs after the lock is released, and it runs on every call for new and
            // cached blocks alike.
            block.Refresh();
            return block;
        }

        /// <summary>
        /// Lists the data block numbers, reads each block's size over the same connection, and only
        /// then merges the results into the cache.
        /// </summary>
        internal override PlcBlockInfo[] GetBlocksCore()
        {
            List<ushort> numbers = new List<ushort>();
            List<KeyValuePair<PlcOperand, int>> list = new List<KeyValuePair<PlcOperand, int>>();
            using (SiemensDeviceConnection welratorDeviceConnection = (SiemensDeviceConnection)this.CreateConnection(true))
            {
                welratorDeviceConnection.Connect();
                int num = welratorDeviceConnection.ListDataBlocks(numbers);
                // The value 53825, any positive value and zero each end as a NotSupportedException
                // with its own message. Only a negative result goes on to the size queries.
                if (num == 53825)
                {
                    throw new NotSupportedException(StringResolver.GetString(-1445226945));
                }
                if (num > 0)
                {
                    throw new NotSupportedException(string.Format(StringResolver.GetString(-1445226848), num));
                }
                if (num == 0)
                {
                    throw new NotSupportedException(StringResolver.GetString(-1445226753));
                }
                foreach (ushort item in numbers)
                {
                    PlcOperand operand = PlcOperand.DataBlock(item);
                    int? blockSize = welratorDeviceConnection.GetBlockSize(operand);
                    int? num2 = blockSize;
                    int num3 = 0;
                    // A negative size is a status code and is raised as a PlcException. A null
                    // size skips the block. A non-negative size is kept, for example 128 for one
                    // data block gives that operand paired with 128.
                    if (num2.GetValueOrDefault() < num3 & num2 != null)
                    {
                        throw new PlcException((PlcStatusCode)blockSize.Value);
                    }
                    if (blockSize != null)
                    {
                        list.Add(new KeyValuePair<PlcOperand, int>(operand, blockSize.Value));
                    }
                }
            }
            // All connection work is done before the lock is taken, so the lock only covers
            // dictionary updates.
            List<PlcBlockInfo> list2 = new List<PlcBlockInfo>(list.Count);
            object obj = this.syncRoot;
            lock (obj)
            {
                using (List<KeyValuePair<PlcOperand, int>>.Enumerator enumerator = list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<PlcOperand, int> item2 = enumerator.Current;
                        SiemensBlockInfo block;
                        if (!this.blocks.TryGetValue(item2.Key, out block))
                        {
                            block = new SiemensBlockInfo(this, item2.Key);
                            this.blocks.Add(item2.Key, block);
                        }
                        // A block that is already cached gets its size updated rather than being
                        // replaced, so references callers already hold see the new size.
                        block.SetSize(item2.Value);
                        list2.Add(block);
                    }
                }
            }
            // Every block found in this listing is passed to AddBlocks, whether it is new or was
            // already cached.
            this.AddBlocks(list2);
            return list2.ToArray();
        }

        private void AdjustEndPoint()
        {
            IPDeviceEndPoint ipdeviceEndPoint = this.EndPoint as IPDeviceEndPoint;
            // Only IP endpoints on S71200 or S71500 get default slot 1. Other types and endpoint
            // kinds are left as they are.
            if (ipdeviceEndPoint != null && (this.type == WelratorDeviceType.S71200 || this.type == WelratorDeviceType.S71500))
            {
                ipdeviceEndPoint.SetSlot(1);
            }
        }

        private void Initialize()
        {
            this.syncRoot = new object();
            this.blocks = new Dictionary<PlcOperand, SiemensBlockInfo>();
        }

        /// <summary>
        /// One SiemensBlockInfo per data-block operand, read and written only under syncRoot.
        /// </summary>
        private Dictionary<PlcOperand, SiemensBlockInfo> blocks;

        private WelratorChannelType channelType;

        private WelratorDeviceOptions options;

        /// <summary>
        /// Per-device lock that keeps both block methods from updating the dictionary at once.
        /// </summary>
        private object syncRoot;

        private WelratorDeviceType type;
    }
}
