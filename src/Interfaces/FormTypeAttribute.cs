/*
 * Tags a print class with its form type, which the example host prints.
 */
using System;
namespace FireFormInterfaces
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FormTypeAttribute : Attribute
    {
        public FormTypeAttribute(string formType)
        {
            FormType = formType;
        }

        public string FormType { get; }
    }
}
