using System;
using System.Diagnostics.CodeAnalysis;

using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Repräsentiert die Informationen eines Datenbausteins auf dem Siemens PLC-Gerät.
    /// <para/>
    /// Da für das Erfassen dieser Informationen spezielle System-Funktionsaufrufe ausgeführt werden
    /// müssen und auf dem Gerät zumindest der Betriebszustand der CPU festgelegt werden muss (zwischen
    /// RUN und STOP), ist es nicht gewährleistet, dass die Anwendung im STOP Betriebszustand derzeit
    /// noch laufen kann. Es liegt also in das Ermessen des Anwenders, diese Funktionalität sinnvoll
    /// einzusetzen (zum Beispiel für eine CPU, bei der diese Funktionen erlaubt sind und durch die der
    /// Anwendung noch nicht der Einsatz als solche untersagt wird).
    /// </summary>
    public class SiemensBlockInfo : PlcBlockInfo
    {
        /// <summary>
        /// Null means the block was not found on the last refresh, or Refresh has not been called
        /// yet. Exists and Size both rely on this.
        /// </summary>
        private int? size;

        internal SiemensBlockInfo(SiemensDevice device, PlcOperand operand)
        {
            this.Device = device;
            this.Operand = operand;
        }

        internal void SetSize(int value)
        {
            this.size = value;
        }

        /// <summary>
        /// Ruft einen Wert ab, der bestimmt, ob der Datenbaustein im derzeitigen Modus des
        /// PLC-Geräts überhaupt vorhanden ist.
        /// </summary>
        ///
        /// <remarks>
        /// Wenn ein Datenbaustein im RUN-Betriebszustand des PLC-Geräts nicht existiert, obwohl ein
        /// Datenbaustein gleichen Namens bzw. gleicher Nummer auf einem anderen Pfad/Quelle bzw. im
        /// STOP-Zustand der STEP7-Anwendung (S7 Online-Zugriffsknoten) vorhanden ist, bleibt die
        /// Eigenschaft für diesen Zustand nicht verfügbar (<c>false</c>), da STEP7-Datenbausteine nicht
        /// strukturell mit dem auf einem PLC-Gerät gleichen identifiziert werden können (sowohl das
        /// Erstellungsdatum als auch die Größe kann ggf. unterschiedlich sein)
        /// </remarks>
        public override bool Exists
        {
            [DebuggerStepThrough()]
            get
            {
                // This stays false until Refresh has run successfully, so a new instance reports a
                // non-existent block.
                return this.size != null;
            }
        }

        /// <summary>
        /// Ruft Größe in Byte ab, mit der der Block im derzeitigen Modus des PLC-Geräts vorhanden ist.
        /// </summary>
        ///
        /// <remarks>
        /// Wenn ein Datenbaustein auf dem PLC-Gerät nicht vorhanden, bleibt der Wert <c>Null (0)</c>.
        /// </remarks>
        public override int Size
        {
            [DebuggerStepThrough()]
            get
            {
                // A missing block and an unrefreshed block both report 0. Use Exists to tell an
                // empty block apart from an absent one.
                return this.size ?? 0;
            }
        }

        /// <summary>
        /// Setzt die Informationen des Datenbausteins in seinen derzeitigen Zustand zurück.
        /// </summary>
        public override void Refresh()
        {
            // Each refresh opens its own connection and disposes it again, so the call never
            // reuses an already open connection. The cast throws if the device creates a different
            // connection type.
            using (var conn = (SiemensDeviceConnection)Device.CreateConnection(true))
            {
                conn.Connect();
                // The size is overwritten on every refresh, so a block that has vanished turns
                // Exists back to false. If Connect or the read throws, the previous value stays in
                // place.
                this.size = conn.GetBlockSize(this.Operand);
            }
        }
    }
}
