using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace WelveTia.Advanced
{
  internal abstract class ReaderBase<TData, TValue> : PlcReader
  {
    public override object GetValue()
    {
      return (object)this.ReadValue();
    }

    public abstract TValue ReadValue();

    protected ReaderBase(PlcType plcType)
      : base(plcType)
    {
    }
  }
}
