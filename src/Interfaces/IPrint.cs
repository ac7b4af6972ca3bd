using System.Collections.Generic;
using System.IO;
namespace FireFormInterfaces
{
    /// <summary>
    /// What a host calls on a print class: the filled forms as one PDF, or sent to the printer.
    /// </summary>
    public interface IPrint
    {
        Stream PrintToPDF(List<object> forms, PrintParameters parameters);

        void Print(List<object> forms, PrintParameters parameters);
    }
}
