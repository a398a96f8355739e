/*
 * Describes one controller to the driver: its family, its network end point with rack and slot,
 * and a cache of data-block objects. The constructors chain down to the parameterless one, which
 * sets the default family and creates the lock and the cache. The end point and family are applied
 * after that. Reading device info and listing data blocks each open a short-lived
 * WelratorDeviceConnection, query it and dispose it. The block cache, guarded by syncRoot, keeps
 * one BlockSizeInfo per BlockAddress, so repeated lookups share one instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Lorvirix;
using Lorvirix.Licensing;

namespace Welrator.Advanced
{
    internal class WelratorDevice : PlcDevice
    {
        public WelratorDevice()
        {
            type = PlcFamily.S7300_400;
            Initialize();
            TraceLog.TraceConstruction<WelratorDevice>(Array.Empty<object>());
        }

        public WelratorDevice(string addressOrHostName)
            : this(addressOrHostName, 0)
        {
            TraceLog.TraceConstruction<WelratorDevice>(new object[] { addressOrHostName });
        }

        public WelratorDevice(string addressOrHostName, int rack)
            : this(addressOrHostName, rack, 2)
        {
            TraceLog.TraceConstruction<WelratorDevice>(new object[] { addressOrHostName, rack });
        }

        /// <summary>
        /// Rack and slot are written to the end point only when they differ from 0 and 2, the
        /// values the shorter overloads pass, so an unset rack or slot leaves the end point's own
        /// defaults in place.
        /// </summary>
        public WelratorDevice(string addressOrHostName, int rack, int slot)
            : this()
        {
            ArgumentGuard.ValidateNotEmpty(addressOrHostName, "addressOrHostName");

            IPAddress address = null;
            IPDeviceEndPoint endPoint = null;

            // An IP literal gives an IPDeviceEndPoint and any other text is treated as a host
            // name; HostDeviceEndPoint is stored in the same IPDeviceEndPoint variable, so it is
            // one too.
            if (IPAddress.TryParse(addressOrHostName, out address))
            {
                endPoint = new IPDeviceEndPoint(address);
            }
            else
            {
                endPoint = new HostDeviceEndPoint(addressOrHostName);
            }

            if (rack != 0)
                endPoint.Rack = rack;

            if (slot != 2)
                endPoint.Slot = slot;

            EndPoint = endPoint;
            TraceLog.TraceConstruction<WelratorDevice>(new object[] { addressOrHostName, rack, slot });
        }

        public WelratorDevice(string addressOrHostName, PlcFamily type)
            : this(addressOrHostName, type, 0)
        {
            TraceLog.TraceConstruction<WelratorDevice>(new object[] { addressOrHostName, type });
        }

        public WelratorDevice(string addressOrHostName, PlcFamily type, int rack)
            : this(addressOrHostName, type, rack, 2)
        {
            TraceLog.TraceConstruction<WelratorDevice>(new object[] { addressOrHostName, type, rack });
        }

        /// <summary>
        /// The chained constructor has already built the end point under the default family, so the
        /// family is set afterwards and AdjustEndPoint runs again; e.g. S71500 with slot 2 leaves
        /// Slot unset and makes DefaultSlotNumber 1.
        /// </summary>
        public WelratorDevice(string addressOrHostName, PlcFamily type, int rack, int slot)
            : this(addressOrHostName, rack, slot)
        {
            this.type = type;
            AdjustEndPoint();
            TraceLog.TraceConstruction<WelratorDevice>(new object[] { addressOrHostName, rack, slot });
        }

        public WelratorDevice(NetworkChannelBase endPoint)
            : base(endPoint)
        {
            type = PlcFamily.S7300_400;
            Initialize();
            TraceLog.TraceConstruction<WelratorDevice>(new object[] { endPoint });
        }

        /// <summary>
        /// base(endPoint) skips this(), so this overload must call Initialize itself to create the
        /// lock and the block cache.
        /// </summary>
        public WelratorDevice(NetworkChannelBase endPoint, PlcFamily type)
            : base(endPoint)
        {
            this.type = type;
            AdjustEndPoint();
            Initialize();
            TraceLog.TraceConstruction<WelratorDevice>(new object[] { endPoint, type });
        }

        public ChannelKind ChannelType
        {
            get { return channelType; }
            set { channelType = value; }
        }

        public ConnectionOptions Options
        {
            get { return options; }
            set { options = value; }
        }

        public PlcFamily Type
        {
            get { return type; }
            // AdjustEndPoint runs only when the family actually changes, and all it can do is set
            // the default slot to 1.
            set
            {
                if (type != value)
                {
                    type = value;
                    AdjustEndPoint();
                }
            }
        }

        /// <summary>
        /// Opens its own connection and disposes it on return, so each call costs a connect and one
        /// record read; failures surface from Open or GetDeviceInfo.
        /// </summary>
        public override IPlcInfo GetInfo()
        {
            using (var connection = (WelratorDeviceConnection)CreateConnection(true))
            {
                connection.Open();

                return connection.GetDeviceInfo();
            }
        }

        /// <summary>
        /// There are four shapes, depending on whether Name is empty and whether EndPoint is null;
        /// e.g. Name "Press", family S71500 and no end point give "Press (S71500)".
        /// </summary>
        public override string ToString()
        {
            var name = Name;
            var type = this.type.ToString();

            if (EndPoint == null)
            {
                if (String.IsNullOrEmpty(name))
                    return type;
                else
                    return String.Format("{0} ({1})", name, type);
            }
            else
            {
                if (String.IsNullOrEmpty(name))
                    return String.Format("{0}, {1}", type, EndPoint);
                else
                    return String.Format("{0} ({1}, {2})", name, type, EndPoint);
            }
        }

        protected override PlcDeviceConnection CreateConnectionCore()
        {
            TraceLog.TraceCall<WelratorDevice>(StringTable.Get(1156710650), Array.Empty<object>());
            return new WelratorDeviceConnection(this);
        }

        /// <summary>
        /// Only data blocks are accepted. The lookup and the insert happen together under syncRoot,
        /// so two threads asking for the same operand share one BlockSizeInfo; Load
        /// runs outside the lock on every call, whether the block is cached or new.
        /// </summary>
        protected override BlockBase GetBlockCore(BlockAddress operand)
        {
            ArgumentGuard.ValidateNotNull(operand, "operand", false);

            if (operand.GetKind() != BlockKind.Data)
            {
                throw new ArgumentException(RuntimeItemError.OnlyDataBlocksAreSupported);
            }

            BlockSizeInfo block = null;

            lock (syncRoot)
            {
                if (!blocks.TryGetValue(operand, out block))
                {
                    block = new BlockSizeInfo(this, operand);
                    blocks.Add(operand, block);
                }
            }

            block.Load();
            return block;
        }

        internal override BlockBase[] GetBlocksCore()
        {
            var numbers = new List<UInt16>();
            var pairs = new List<KeyValuePair<BlockAddress, Int32>>();

            using (var connection = (WelratorDeviceConnection)CreateConnection(true))
            {
                // Get all known data blocks.

                connection.Open();

                // Only a negative return lets the method go on; 53825, any other positive value
                // and zero each raise NotSupportedException with its own message, and the second
                // message includes the value.
                var result = connection.ListDataBlocks(numbers);

                if (result == 53825)
                {
                    throw new NotSupportedException(RuntimeItemError.DataBlocksListingIsNotSupported);
                }
                else if (result > 0)
                {
                    throw new NotSupportedException(String.Format(RuntimeItemError.YourCpuMightBeProtectedAgainstDataBlocksListing, result));
                }
                else if (result == 0)
                {
                    throw new NotSupportedException(RuntimeItemError.NetToPlcCommunicationNotAllowed);
                }

                // Collect block sizes.

                foreach (var number in numbers)
                {
                    var operand = BlockAddress.GetDataBlock(number);
                    // Sends one request per block number. A null size skips the block, and a
                    // negative size becomes a CommunicationException carrying that value as an
                    // ErrorCode2.
                    var size = connection.GetBlockSize(operand);

                    if (size != null && size < 0)
                    {
                        throw new CommunicationException((ErrorCode2)size.Value);
                    }

                    if (size != null)
                    {
                        pairs.Add(new KeyValuePair<BlockAddress, Int32>(operand, size.Value));
                    }
                }
            }

            // The cache is touched only after the connection is disposed, so no network wait
            // happens while syncRoot is held; existing entries are reused and get their size
            // refreshed by SetSize.
            var blocks = new List<BlockBase>(pairs.Count);

            // Create needed abstracts.

            lock (syncRoot)
            {
                foreach (var pair in pairs)
                {
                    BlockAddress operand = pair.Key;
                    BlockSizeInfo block;

                    if (!this.blocks.TryGetValue(operand, out block))
                    {
                        block = new BlockSizeInfo(this, operand);
                        this.blocks.Add(operand, block);
                    }

                    block.SetSize(pair.Value);
                    blocks.Add(block);
                }
            }

            AddBlocks(blocks);
            return blocks.ToArray();
        }

        /// <summary>
        /// Only IPDeviceEndPoint end points of the S71200 and S71500 families change, and for them
        /// the default slot becomes 1; other families and end point types are left as they are.
        /// </summary>
        private void AdjustEndPoint()
        {
            var endPoint = EndPoint as IPDeviceEndPoint;

            if (endPoint != null)
            {
                if (type == PlcFamily.S71200 ||
                    type == PlcFamily.S71500)
                {
                    endPoint.DefaultSlotNumber = 1;
                }
            }
        }

        /// <summary>
        /// Must run before GetBlockCore or GetBlocksCore, which lock syncRoot and use blocks.
        /// </summary>
        private void Initialize()
        {
            syncRoot = new Object();
            blocks = new Dictionary<BlockAddress, BlockSizeInfo>();
        }

        // Fields

        private Dictionary<BlockAddress, BlockSizeInfo> blocks;
        private ChannelKind channelType;
        private ConnectionOptions options;
        /// <summary>
        /// Guards the blocks cache only; network calls are made outside it.
        /// </summary>
        private Object syncRoot;
        private PlcFamily type;
    }
}
