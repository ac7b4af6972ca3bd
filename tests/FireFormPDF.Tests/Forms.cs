/*
 * Builds sample 1099-S forms that differ only in the transferor name, and reads back each page's
 * text from a written PDF with PdfPig so that tests can check what landed where. The fixed values
 * let tests match exact strings such as the formatted date and amounts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FireFormData.Forms2023;
using UglyToad.PdfPig;
namespace FireFormPDF.Tests
{
    /// <summary>
    /// Test forms, and the text of each page that a print class wrote.
    /// </summary>
    public static class Forms
    {
        public static _1099_S Make(string transferorName)
        {
            // StreetAddress is left unset, so its field prints empty.
            return new _1099_S
            {
                FilerNameAddressPhone = "Title Co, 1 Main St",
                FilerTIN = "98-7654321",
                TransferorTIN = "123-45-6789",
                TransferorName = transferorName,
                CityStateZip = "Springfield, IL 62701",
                AccountNumber = "ESC-17",
                DateOfClosing = new DateTime(2023, 5, 1),
                GrossProceeds = 250000m,
                PropertyAddressOrLegalDescription = "Lot 4, Block 9",
                ReceivedPropertyOrServices = true,
                TransferorIsForeignPerson = false,
                BuyersPartOfRealEstateTax = 1234.5m
            };
        }

        public static List<object> List(params string[] transferorNames)
        {
            // Boxed as objects because IPrint's methods take List<object>.
            return transferorNames.Select(name => (object)Make(name)).ToList();
        }

        public static List<string> PageTexts(Stream pdf)
        {
            using (var document = PdfDocument.Open(pdf))
            {
                // One text per page, in page order.
                return document.GetPages().Select(page => page.Text).ToList();
            }
        }
    }
}
