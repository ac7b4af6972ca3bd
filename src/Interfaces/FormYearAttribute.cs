/*
 * Tags a print class with its form year, which the example host prints.
 */
using System;
namespace FireFormInterfaces
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FormYearAttribute : Attribute
    {
        public FormYearAttribute(int formYear)
        {
            FormYear = formYear;
        }

        public int FormYear { get; }
    }
}
