/*
 * Runs Print with LP_SPOOL pointed at a temporary folder and reads the printed page files from it.
 * The first test checks that each page is moved by the offset and stretched by the size offset.
 * The second test checks that an lp failure surfaces as an exception.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using FireFormInterfaces;
using FireFormPDF.Forms2023;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using Xunit;
namespace FireFormPDF.Tests
{
    /// <summary>
    /// Print goes through lp, which the README's test command takes from stubs/.
    /// </summary>
    public class PrintTests
    {
        [Fact]
        public void PagesReachThePrinterMovedAndStretched()
        {
            var spool = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("LP_SPOOL", spool);
            var print = new Print_5161_LSB_1099S_2023_FrVwng();
            // For a 612 by 792 point page, both scales in Render come to (612 + 61.2) / 612 = (792
            // + 79.2) / 792 = 1.1, the factor used below.
            var parameters = new PrintParameters { PrePrintedOffset = new PointF(10, 20), PrePrintedSizeOffset = new SizeF(61.2f, 79.2f) };

            print.Print(Forms.List("Ann", "Ben"), parameters);

            var printed = Directory.GetFiles(spool).OrderBy(name => name).ToList();
            // Two forms on a one-form-per-page template give two page files.
            Assert.Equal(2, printed.Count);
            var original = FirstLetterOf("Ann", print.PrintToPDF(Forms.List("Ann"), parameters));
            var moved = FirstLetterOf("Ann", new MemoryStream(File.ReadAllBytes(printed[0])));
            Assert.Equal(original.StartBaseLine.X * 1.1 + 10, moved.StartBaseLine.X, 1);
            // Render shifts y by -20 - 79.2, so the stretched top edge lands at 792 × 1.1 - 99.2 =
            // 772, which is 20 points below the top of the page.
            Assert.Equal(original.StartBaseLine.Y * 1.1 - 20 - 79.2, moved.StartBaseLine.Y, 1);
            Assert.Contains("Ben", Forms.PageTexts(new MemoryStream(File.ReadAllBytes(printed[1])))[0]);
            Directory.Delete(spool, true);
        }

        [Fact]
        public void AFailingPrinterThrows()
        {
            var notAFolder = Path.GetTempFileName();
            // A file path as LP_SPOOL is meant to make lp exit nonzero, and Render then throws.
            Environment.SetEnvironmentVariable("LP_SPOOL", notAFolder);

            Assert.Throws<Exception>(() => new Print_5161_LSB_1099S_2023_Backer().Print(Forms.List("Ann"), new PrintParameters()));
            File.Delete(notAFolder);
        }

        private static Letter FirstLetterOf(string word, Stream pdf)
        {
            using (var document = PdfDocument.Open(pdf))
            {
                var letters = document.GetPage(1).Letters;
                var text = string.Concat(letters.Select(letter => letter.Value));
                // Returns the letter at which the word starts in the page's concatenated letter
                // text.
                return letters[text.IndexOf(word, StringComparison.Ordinal)];
            }
        }
    }
}
