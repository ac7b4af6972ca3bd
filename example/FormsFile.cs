using System.Collections.Generic;
using FireFormData.Forms2023;
using FireFormInterfaces;
namespace Example
{
    /// <summary>
    /// The forms file: the forms to print and the fields added to their pages.
    /// </summary>
    public class FormsFile
    {
        public List<_1099_S> Forms { get; set; }

        public List<FieldData> DefaultData { get; set; }
    }
}
