using System.Collections.Generic;
using System.IO;
using FireFormInterfaces;
using iTextSharp.text;
using iTextSharp.text.pdf;
namespace FireFormPDF
{
    /// <summary>
    /// Fills a copy of a one-page template per call of ApplyDataToPage and writes the pages out.
    /// </summary>
    public class Generate
    {
        private readonly byte[] template;
        private readonly bool isDraft;
        private readonly bool isRecipient;
        private readonly List<byte[]> pages = new List<byte[]>();

        public Generate(Stream template, bool isDraft, bool isRecipient)
        {
            var memory = new MemoryStream();
            template.CopyTo(memory);
            this.template = memory.ToArray();
            this.isDraft = isDraft;
            this.isRecipient = isRecipient;
        }

        /// <summary>
        /// Adds one flattened page holding the given values; a null value leaves the field empty. Names the
        /// template lacks are passed over.
        /// </summary>
        public void ApplyDataToPage(List<FieldData> fields)
        {
            var reader = new PdfReader(template);
            var output = new MemoryStream();
            var stamper = new PdfStamper(reader, output);
            foreach (var field in fields)
            {
                var value = field.Value ?? "";
                if (isRecipient && field.Name.StartsWith("RecipientTIN"))
                {
                    value = MaskTIN(value);
                }
                stamper.AcroFields.SetField(field.Name, value);
            }
            stamper.FormFlattening = true;
            if (isDraft)
            {
                var size = reader.GetPageSize(1);
                var content = stamper.GetOverContent(1);
                content.BeginText();
                content.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.WINANSI, BaseFont.NOT_EMBEDDED), 96);
                content.SetRgbColorFill(200, 200, 200);
                content.ShowTextAligned(Element.ALIGN_CENTER, "DRAFT", size.Width / 2, size.Height / 2, 45);
                content.EndText();
            }
            stamper.Close();
            reader.Close();
            pages.Add(output.ToArray());
        }

        /// <summary>
        /// Writes all pages, in order, to one PDF.
        /// </summary>
        public void Save(string filename)
        {
            WritePages(filename, pages);
        }

        /// <summary>
        /// Writes each page to its own temporary PDF and returns the paths in page order.
        /// </summary>
        public List<string> SaveToFiles()
        {
            var filenames = new List<string>();
            foreach (var page in pages)
            {
                var filename = Path.GetTempFileName();
                WritePages(filename, new List<byte[]> { page });
                filenames.Add(filename);
            }
            return filenames;
        }

        /// <summary>
        /// Shows only the last four digits; the other digits become X.
        /// </summary>
        private static string MaskTIN(string value)
        {
            var chars = value.ToCharArray();
            var kept = 0;
            for (var i = chars.Length - 1; i >= 0; i--)
            {
                if (char.IsDigit(chars[i]))
                {
                    if (kept < 4)
                    {
                        kept++;
                    }
                    else
                    {
                        chars[i] = 'X';
                    }
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// Draws the pages into a new document through PdfWriter, so that no /AcroForm entry of the
        /// flattened pages is carried over.
        /// </summary>
        private static void WritePages(string filename, List<byte[]> pagesToWrite)
        {
            using (var file = new FileStream(filename, FileMode.Create))
            {
                var document = new Document();
                var writer = PdfWriter.GetInstance(document, file);
                foreach (var page in pagesToWrite)
                {
                    var reader = new PdfReader(page);
                    document.SetPageSize(reader.GetPageSizeWithRotation(1));
                    if (document.IsOpen())
                    {
                        document.NewPage();
                    }
                    else
                    {
                        document.Open();
                    }
                    writer.DirectContent.AddTemplate(writer.GetImportedPage(reader, 1), 0, 0);
                }
                document.Close();
            }
        }
    }
}
