using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
namespace FireFormPDF
{
    /// <summary>
    /// Sends page files to the default printer through the CUPS client lp, each page moved and
    /// stretched to fit pre-printed paper.
    /// </summary>
    public class Render
    {
        private readonly List<string> filenames;
        private readonly PointF offset;
        private readonly SizeF sizeOffset;

        public Render(List<string> filenames, PointF offset, SizeF sizeOffset)
        {
            this.filenames = filenames;
            this.offset = offset;
            this.sizeOffset = sizeOffset;
        }

        /// <summary>
        /// Prints all pages as one job and deletes the files afterwards. Throws when lp fails.
        /// </summary>
        public void PrintPdf()
        {
            var shifted = new List<string>();
            try
            {
                foreach (var filename in filenames)
                {
                    shifted.Add(Shift(filename));
                }
                var start = new ProcessStartInfo("lp") { RedirectStandardError = true, RedirectStandardOutput = true };
                shifted.ForEach(start.ArgumentList.Add);
                using (var process = Process.Start(start))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        throw new Exception("lp failed with exit code " + process.ExitCode + ": " + error.Result.Trim());
                    }
                }
            }
            finally
            {
                filenames.ForEach(File.Delete);
                shifted.ForEach(File.Delete);
            }
        }

        /// <summary>
        /// Writes a copy of the page whose top-left corner sits at the offset and whose content spans
        /// the page's size plus the size offset.
        /// </summary>
        private string Shift(string filename)
        {
            var reader = new PdfReader(filename);
            var size = reader.GetPageSizeWithRotation(1);
            var scaleX = (size.Width + sizeOffset.Width) / size.Width;
            var scaleY = (size.Height + sizeOffset.Height) / size.Height;
            var copy = Path.GetTempFileName();
            using (var file = new FileStream(copy, FileMode.Create))
            {
                var document = new Document(size);
                var writer = PdfWriter.GetInstance(document, file);
                document.Open();
                var page = writer.GetImportedPage(reader, 1);
                writer.DirectContent.AddTemplate(page, scaleX, 0, 0, scaleY, offset.X, -offset.Y - sizeOffset.Height);
                document.Close();
            }
            reader.Close();
            return copy;
        }
    }
}
