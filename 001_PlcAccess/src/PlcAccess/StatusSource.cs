/*
 * Gathers the ISupportInitialize objects tied to one device connection. These are the connection's
 * own status plus, depending on the constructor used, the statuses for a set of data nodes, PLC
 * types or PLC values. Each constructor fills one of the three collections and leaves the other
 * two as empty arrays. GetStatuses walks them lazily in a fixed order and asks the connection for
 * the status of each type it meets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PlcAccess
{
    internal sealed class StatusSource
    {
        /// <summary>
        /// Every other constructor chains to this one. The connection is checked first, and all
        /// three collections start empty, so the getters never return null.
        /// </summary>
        public StatusSource(WelveTia.Advanced.PlcDeviceConnection connection)
        {
            Guard2.EnsureNotNull(connection, StringResources.GetString(-1445220103), false);
            this.connection = connection;
            this.elements = Array.Empty<DataNode>();
            this.types = Array.Empty<WelveTia.Advanced.PlcType>();
            this.references = Array.Empty<IPlcValue>();
        }

        public StatusSource(WelveTia.Advanced.PlcDeviceConnection connection, IEnumerable<DataNode> elements) : this(connection)
        {
            Guard2.EnsureNotNull(elements, StringResources.GetString(-1445217693), false);
            this.elements = elements;
        }

        /// <summary>
        /// The cast selects the IEnumerable overload; without it, the call would resolve back to
        /// this same constructor.
        /// </summary>
        public StatusSource(WelveTia.Advanced.PlcDeviceConnection connection, params DataNode[] elements) : this(connection, (IEnumerable<DataNode>)elements)
        {
        }

        public StatusSource(WelveTia.Advanced.PlcDeviceConnection connection, IEnumerable<WelveTia.Advanced.PlcType> types) : this(connection)
        {
            Guard2.EnsureNotNull(types, StringResources.GetString(-1445218204), false);
            this.types = types;
        }

        public StatusSource(WelveTia.Advanced.PlcDeviceConnection connection, params WelveTia.Advanced.PlcType[] types) : this(connection, (IEnumerable<WelveTia.Advanced.PlcType>)types)
        {
        }

        public StatusSource(WelveTia.Advanced.PlcDeviceConnection connection, IEnumerable<IPlcValue> references) : this(connection)
        {
            Guard2.EnsureNotNull(references, StringResources.GetString(-1445216562), false);
            this.references = references;
        }

        public StatusSource(WelveTia.Advanced.PlcDeviceConnection connection, params IPlcValue[] references) : this(connection, (IEnumerable<IPlcValue>)references)
        {
        }

        public WelveTia.Advanced.PlcDeviceConnection GetConnection()
        {
            return this.connection;
        }

        public IEnumerable<DataNode> GetElements()
        {
            return this.elements;
        }

        public IEnumerable<WelveTia.Advanced.PlcType> GetTypes()
        {
            return this.types;
        }

        public IEnumerable<IPlcValue> GetReferences()
        {
            return this.references;
        }

        /// <summary>
        /// Deferred: nothing runs until enumeration, and each enumeration reads the collections
        /// again. The order is: the connection status; for each child of each element, its Status
        /// and then the connection's status for its type; the elements themselves; the type
        /// statuses; and each value's Status and type status, followed by the values themselves.
        /// Example: one element with children a and b yields connection, a.Status, type(a),
        /// b.Status, type(b), element. Elements and values are each enumerated twice.
        /// </summary>
        public IEnumerable<ISupportInitialize> GetStatuses()
        {
            WelveTia.Advanced.PlcDeviceConnection deviceConnection = this.GetConnection();
            yield return deviceConnection.Status;

            IEnumerable<DataNode> elementList = this.GetElements();
            if (elementList != null)
            {
                foreach (DataNode element in elementList)
                {
                    foreach (DataNode child in element.C())
                    {
                        yield return child.Status;
                        yield return deviceConnection.GetStatus(child.GetPlcType());
                    }
                }

                foreach (DataNode element in elementList)
                {
                    yield return element;
                }
            }

            IEnumerable<WelveTia.Advanced.PlcType> typeList = this.GetTypes();
            if (typeList != null)
            {
                foreach (WelveTia.Advanced.PlcType type in typeList)
                {
                    yield return deviceConnection.GetStatus(type);
                }
            }

            IEnumerable<IPlcValue> referenceList = this.GetReferences();
            if (referenceList != null)
            {
                foreach (IPlcValue reference in referenceList)
                {
                    yield return reference.Status;
                    yield return deviceConnection.GetStatus(reference.Type);
                }

                foreach (IPlcValue reference in referenceList)
                {
                    yield return reference;
                }
            }
        }

        private readonly WelveTia.Advanced.PlcDeviceConnection connection;

        private readonly IEnumerable<DataNode> elements;

        private readonly IEnumerable<WelveTia.Advanced.PlcType> types;

        private readonly IEnumerable<IPlcValue> references;
    }
}
