/*
 * Wraps the native value-change arguments so COM subscribers can read the old and new values,
 * which are read through to the wrapped arguments on every access.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("8B05D0BF-206A-46BD-BEAA-FB145E632A38")]
    [ProgId("IPS7Adv.ValueChangedEventArgs")]
    public class ValueChangedEventArgs : ComEventArgs, IValueChangedEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NativeValueChangedEventArgs args;

        internal ValueChangedEventArgs(NativeValueChangedEventArgs args)
        {
            Guard.VerifyArgumentNotNull(args, "args", false);
            this.args = args;
        }

        public object NewValue
        {
            get { return args.NewValue; }
        }

        public object OldValue
        {
            get { return args.OldValue; }
        }

        internal NativeValueChangedEventArgs GetInner()
        {
            return args;
        }
    }
}
