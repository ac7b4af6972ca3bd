/*
 * Holds the boxes of one Form 1099-S and turns them into named text fields for the print classes.
 * Dates and amounts use the invariant culture, so output never depends on the machine's locale,
 * and the checkbox boxes become "X" or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;
namespace FireFormData.Forms2023
{
    /// <summary>
    /// The boxes of one 2023 Form 1099-S, Proceeds From Real Estate Transactions.
    /// </summary>
    public class _1099_S : I_1099_S
    {
        public string FilerNameAddressPhone { get; set; }

        public string FilerTIN { get; set; }

        /// <summary>
        /// Written to the field RecipientTIN#, which Generate masks to its last four digits on
        /// recipient copies.
        /// </summary>
        public string TransferorTIN { get; set; }

        public string TransferorName { get; set; }

        /// <summary>
        /// Unset string properties stay null, and Generate fills such fields with an empty string.
        /// </summary>
        public string StreetAddress { get; set; }

        public string CityStateZip { get; set; }

        public string AccountNumber { get; set; }

        /// <summary>Box 1.</summary>
        public DateTime DateOfClosing { get; set; }

        /// <summary>Box 2.</summary>
        public decimal GrossProceeds { get; set; }

        /// <summary>Box 3.</summary>
        public string PropertyAddressOrLegalDescription { get; set; }

        /// <summary>Box 4.</summary>
        public bool ReceivedPropertyOrServices { get; set; }

        /// <summary>Box 5.</summary>
        public bool TransferorIsForeignPerson { get; set; }

        /// <summary>Box 6.</summary>
        public decimal BuyersPartOfRealEstateTax { get; set; }

        /// <summary>
        /// One field per box. Every name ends in '#', where the print classes append the slot number.
        /// </summary>
        public List<FieldData> ToFieldData()
        {
            // For example, a closing on 1 May 2023 gives "05/01/2023", proceeds of 250000 give
            // "250000.00" and a tax of 1234.5 gives "1234.50".
            var culture = CultureInfo.InvariantCulture;
            return new List<FieldData>
            {
                new FieldData { Name = "FilerNameAddressPhone#", Value = FilerNameAddressPhone },
                new FieldData { Name = "FilerTIN#", Value = FilerTIN },
                new FieldData { Name = "RecipientTIN#", Value = TransferorTIN },
                new FieldData { Name = "TransferorName#", Value = TransferorName },
                new FieldData { Name = "StreetAddress#", Value = StreetAddress },
                new FieldData { Name = "CityStateZip#", Value = CityStateZip },
                new FieldData { Name = "AccountNumber#", Value = AccountNumber },
                new FieldData { Name = "DateOfClosing#", Value = DateOfClosing.ToString("MM/dd/yyyy", culture) },
                new FieldData { Name = "GrossProceeds#", Value = GrossProceeds.ToString("0.00", culture) },
                new FieldData { Name = "PropertyAddressOrLegalDescription#", Value = PropertyAddressOrLegalDescription },
                new FieldData { Name = "ReceivedPropertyOrServices#", Value = ReceivedPropertyOrServices ? "X" : "" },
                new FieldData { Name = "TransferorIsForeignPerson#", Value = TransferorIsForeignPerson ? "X" : "" },
                new FieldData { Name = "BuyersPartOfRealEstateTax#", Value = BuyersPartOfRealEstateTax.ToString("0.00", culture) }
            };
        }
    }
}
