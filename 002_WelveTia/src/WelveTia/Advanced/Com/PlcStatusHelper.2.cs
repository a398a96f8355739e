using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("A7295833-E730-48F1-8074-1A43EC923A9B")]
    [ProgId("IPS7Adv.PlcStatusHelper")]
    public class PlcStatusHelper : IPlcStatusHelper
    {
        [SuppressMessage("Design", "CA1062:Проверить аргументы или открытые методы", Justification = "<ожидание>")]
        [SuppressMessage("Performance", "CA1822:Пометьте члены как статические", Justification = "Не обнаружено.")]
        public string GetText(PlcStatusCode code, int socketCode = 0)
        {
            // A socket code of 0 selects the overload without a socket code; a COM client gets 0
            // by omitting the argument. Any other value is passed along.
            if (socketCode == 0)
            {
                return ErrorStatus.GetDescription((ConnectionError)code);
            }
            else
            {
                return ErrorStatus.GetDescription((ConnectionError)code, socketCode);
            }
        }
    }
}
