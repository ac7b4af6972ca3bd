/*
 * Writes PDFs through the print classes and checks the page counts, the per-page values, the slot
 * packing, the control copies, the backers, the draft stamp, the TIN masking and the selection of
 * input. Pages are read back as text, so the checks cover what is drawn on each page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FireFormInterfaces;
using FireFormPDF.Forms2023;
using Xunit;
namespace FireFormPDF.Tests
{
    public class PrintToPdfTests
    {
        [Fact]
        public void FrontGivesOnePagePerFormWithItsOwnValues()
        {
            var pdf = new Print_5161_LSB_1099S_2023_FrVwng().PrintToPDF(Forms.List("Alice Able", "Bob Baker"), new PrintParameters());

            var pages = Forms.PageTexts(pdf);
            Assert.Equal(2, pages.Count);
            Assert.Contains("Alice Able", pages[0]);
            Assert.DoesNotContain("Bob Baker", pages[0]);
            Assert.Contains("Bob Baker", pages[1]);
            // The boxes run together in text order: the date, "250000.00", the property, "X" for
            // box 4, nothing for the unchecked box 5, then "1234.50".
            Assert.Contains("05/01/2023250000.00Lot 4, Block 9X1234.50", pages[0]);
            // The bytes are decoded as Latin-1 only to search the raw file; flattening and
            // rewriting through WritePages leave no form dictionary.
            Assert.DoesNotContain("/AcroForm", Encoding.Latin1.GetString(((MemoryStream)pdf).ToArray()));
        }

        [Fact]
        public void OutputPacksThreeFormsAPageAndPutsSlotDefaultsInTheirSlot()
        {
            var parameters = new PrintParameters();
            // A default whose name ends in 2 applies only to the second slot of a packed page.
            parameters.DefaultData.Add(new FieldData { Name = "FilerNameAddressPhone#2", Value = "Second Slot Filer" });

            var pages = Forms.PageTexts(new Print_5161_LSB_1099S_2023_OUTPUT().PrintToPDF(Forms.List("Ann", "Ben", "Cat", "Dan"), parameters));

            // Four forms at three per page give two pages, with Dan alone on the second.
            Assert.Equal(2, pages.Count);
            Assert.Matches("Ann.*Ben.*Cat", pages[0]);
            Assert.Matches("Title Co.*Second Slot Filer.*Title Co", pages[0]);
            Assert.Contains("Dan", pages[1]);
            // The slot-2 default is expected only on the page whose second slot holds a form.
            Assert.DoesNotContain("Second Slot Filer", pages[1]);
        }

        [Fact]
        public void OutputControlCopyRepeatsEachFormInAllSlotsOfItsPage()
        {
            // As a control copy, each form fills all three slots of its own page, so two forms
            // give two pages with each name three times.
            var parameters = new PrintParameters { FormKind = PrintParameters.FormKindEnum.ControlCopy };

            var pages = Forms.PageTexts(new Print_5161_LSB_1099S_2023_OUTPUT().PrintToPDF(Forms.List("Ann", "Ben"), parameters));

            Assert.Equal(2, pages.Count);
            Assert.Equal(3, Regex.Matches(pages[0], "Ann").Count);
            Assert.Equal(3, Regex.Matches(pages[1], "Ben").Count);
        }

        [Theory]
        [InlineData(typeof(Print_5161_LSB_1099S_2023_Backer), "Back of Copy B")]
        [InlineData(typeof(Print_5162_LSC_1099S_2023_Backer), "Back of Copy C")]
        public void BackerGivesOneBackPagePerForm(Type printClass, string caption)
        {
            // Both backer classes are built by type, and each should give one back page per form.
            var print = (IPrint)Activator.CreateInstance(printClass);

            var pages = Forms.PageTexts(print.PrintToPDF(Forms.List("Ann", "Ben", "Cat"), new PrintParameters()));

            Assert.Equal(3, pages.Count);
            Assert.All(pages, page => Assert.Contains(caption, page));
        }

        [Fact]
        public void DraftIsStampedAndRecipientCopyMasksTheTransferorTIN()
        {
            var print = new Print_5161_LSB_1099S_2023_FrVwng();

            var filer = Forms.PageTexts(print.PrintToPDF(Forms.List("Ann"), new PrintParameters()))[0];
            var recipient = Forms.PageTexts(print.PrintToPDF(Forms.List("Ann"), new PrintParameters { IsDraft = true, PrintType = PrintParameters.PrintTypeEnum.Recipient }))[0];

            Assert.Contains("123-45-6789", filer);
            Assert.DoesNotContain("DRAFT", filer);
            // Masking runs from the right and keeps four digits, so "123-45-6789" becomes
            // "XXX-XX-6789" with the dashes kept, while the filer TIN stays as it is.
            Assert.Contains("XXX-XX-6789", recipient);
            Assert.DoesNotContain("123-45-6789", recipient);
            Assert.Contains("98-7654321", recipient);
            Assert.Contains("DRAFT", recipient);
        }

        [Fact]
        public void OnlyFormsArePrintedInOrderAndAListWithoutFormsThrows()
        {
            var print = new Print_5161_LSB_1099S_2023_FrVwng();
            var ann = Forms.Make("Ann");
            var ben = Forms.Make("Ben");

            // Only the 1099-S objects are kept, in their original order; a list without any form
            // throws with the message checked below.
            Assert.Equal(new object[] { ann, ben }, print.ExtractOperableItems(new List<object> { "text", ann, 7, ben }));
            var error = Assert.Throws<Exception>(() => print.PrintToPDF(new List<object> { "text", 7 }, new PrintParameters()));
            Assert.Equal("No printable forms found", error.Message);
        }
    }
}
