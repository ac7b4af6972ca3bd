using System.Collections.Generic;
using System.Drawing;
namespace FireFormInterfaces
{
    public class PrintParameters
    {
        public enum FormKindEnum
        {
            Original,
            ControlCopy
        }

        public enum PrintTypeEnum
        {
            Filer,
            Recipient
        }

        public FormKindEnum FormKind { get; set; }

        public PrintTypeEnum PrintType { get; set; }

        public bool IsDraft { get; set; }

        /// <summary>
        /// Fields added to every page; on packed pages only those whose names end in the slot's number.
        /// </summary>
        public List<FieldData> DefaultData { get; set; } = new List<FieldData>();

        /// <summary>
        /// Where the page's top-left corner lands on pre-printed paper, in PDF points.
        /// </summary>
        public PointF PrePrintedOffset { get; set; }

        /// <summary>
        /// Added to the page's width and height when printing on pre-printed paper, in PDF points.
        /// </summary>
        public SizeF PrePrintedSizeOffset { get; set; }
    }
}
