using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Ruft die Lizenzinformationen der aktuellen Lizenz ab.
    /// </summary>
    [DebuggerDisplay("{LicenseType}-License")]
    public sealed class LicenseInfo
    {
        DateTime? expiryDate;
        bool isEvaluation;
        bool isExpired;
        bool isSupportExpired;
        LicenseType? licenseType;
        DateTime? supportExpiryDate;
        long? nextLicenseUpdate;
        readonly Random rnd;
        readonly Stopwatch sw;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="LicenseInfo" />-Klasse.
        /// </summary>
        ///
        internal LicenseInfo()
        {
            this.rnd = new Random();
            this.sw = Stopwatch.StartNew();
        }

        internal void EnsureLicense()
        {
            long? terminateTicks = default(long?);
            LicenseContext licenses = null;

            long currentTicks = this.sw.ElapsedMilliseconds;
            if (this.nextLicenseUpdate.HasValue)
                terminateTicks = this.nextLicenseUpdate;
            // Refreshes only when no update is scheduled yet or the scheduled time has passed.
            // Otherwise the cached fields keep their previous values.
            if (!(currentTicks < terminateTicks.GetValueOrDefault() && terminateTicks.HasValue))
                licenses = Licenser.Context;
            // The random interval is 7 to 28 whole minutes, because the upper bound of Random.Next
            // is exclusive. For example, 7 gives 7 * 60 * 1000 = 420000 ms.
            long nextUpdateAt = this.rnd.Next(7, 29) * 60L * 1000L;
            // The schedule is measured against the instance's stopwatch, so it is relative to when
            // this object was constructed, not wall-clock time.
            this.nextLicenseUpdate = currentTicks + nextUpdateAt;

            // A null result leaves every field as it was, including the null values from before
            // the first load.
            if (licenses != null)
            {
                if (licenses.HasFlag(4))
                    this.licenseType = LicenseType.LogoS7200;
                else this.licenseType = LicenseType.Standard;

                if (licenses.HasTimestamp())
                    this.expiryDate = licenses.GetStartTime();
                else this.expiryDate = null;

                if (licenses.HasDateStamp())
                    this.supportExpiryDate = licenses.GetTimestamp().Date;
                else this.supportExpiryDate = null;

                this.isEvaluation = licenses.IsSteady();
                this.isExpired = licenses.IsRestricted();
                this.isSupportExpired = licenses.IsExpired();

                // An evaluation licence without its own expiry date gets one derived from today's
                // local date plus a day count. For example, a count of 30 means midnight 30 days
                // from today.
                if (this.expiryDate == null && this.isEvaluation)
                {
                    this.expiryDate = DateTime.Now.Date.AddDays(licenses.GetTopDelta());
                }
            }
        }

        /// <summary>
        /// Ruft das Datum ab, an dem die derzeitige Lizenz abläuft (oder <c>null</c>).
        /// </summary>
        ///
        public DateTime? ExpiryDate
        {
            [DebuggerStepThrough()]
            get
            {
                return this.expiryDate;
            }
        }

        /// <summary>
        /// Ruft das Datum ab, an dem die Wartung der Lizenz abläuft (oder <c>null</c>).
        /// </summary>
        ///
        public DateTime? SupportExpiryDate
        {
            [DebuggerStepThrough()]
            get
            {
                return this.supportExpiryDate;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der bestimmt, ob die aktuelle Lizenz eine Evaluierungslizenz ist.
        /// </summary>
        ///
        public bool IsEvaluation
        {
            [DebuggerStepThrough()]
            get
            {
                return this.isEvaluation;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der bestimmt, ob die aktuelle Lizenz abgelaufen ist.
        /// </summary>
        ///
        public bool IsExpired
        {
            [DebuggerStepThrough()]
            get
            {
                return this.isExpired;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der bestimmt, ob die Wartung (Softwarepflege / Support) der aktuellen
        /// Lizenz abgelaufen ist.
        /// </summary>
        ///
        public bool IsSupportExpired
        {
            [DebuggerStepThrough()]
            get
            {
                return this.isSupportExpired;
            }
        }

        /// <summary>
        /// Ruft den Typ der derzeitigen Lizenz ab.
        /// </summary>
        ///
        public LicenseType LicenseType
        {
            get
            {
                // This falls back to Standard until a licence has been loaded at least once.
                return this.licenseType ?? LicenseType.Standard;
            }
        }
    }
}
