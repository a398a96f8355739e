/*
 * Base for contexts that pair a session with a status object; both are required at construction
 * and are exposed, unchanged, through getters.
 */
using System.CodeDom.Compiler;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

namespace PlcAccess
{
    /// <summary>
    /// No member here reassigns either field after construction.
    /// </summary>
    internal abstract class PlcSessionContext
    {
        private IHasPlcType _session;

        private PlcStatus _options;

        protected PlcSessionContext(IHasPlcType commonConnector, PlcStatus connector)
        {
            Guard2.EnsureNotNull(commonConnector, StringResources.GetString(-1445223121), false);
            Guard2.EnsureNotNull(connector, StringResources.GetString(-1445223118), false);
            _session = commonConnector;
            _options = connector;
        }

        public IHasPlcType GetSession()
        {
            return _session;
        }

        public PlcStatus GetOptions()
        {
            return _options;
        }
    }
}
