/*
 * Builds a PDF with up to three forms per page from a template embedded in this assembly, filled
 * with 1099-S data for a stream or for Render. Items implementing I_1099_S are converted to
 * FieldData lists. FillFormsData packs up to three of them into each page list with slot-numbered
 * field names, and one Generate instance receives the page lists in order before saving. Control
 * copies instead repeat a single form in all three slots of its page.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FireFormInterfaces.Forms2023;
using FireFormInterfaces;
namespace FireFormPDF.Forms2023
{
    [FormType("1099-S"), FormYear(2023), Print("5161_LSB-1099S-2023-OUTPUT.pdf")]
    public class Print_5161_LSB_1099S_2023_OUTPUT : IPrint
    {
        /// <summary>
        /// Manifest resource name for the template; it is looked up verbatim, and a missing name
        /// yields a null stream.
        /// </summary>
        public const string RESOURCE_NAME = "711891c8-b2a7-4a49-9f68-62e2a1f1a5ad";
        /// <summary>
        /// Slot count per page; '#' field names receive suffixes 1 to 3 in FillFormsData.
        /// </summary>
        public const int FORMS_PER_PAGE = 3;

        public List<I_1099_S> ExtractOperableItems(List<object> objects)
        {
            var iType = typeof(I_1099_S);
            return objects.Where(q => iType.IsAssignableFrom(q.GetType())).Select(q => (I_1099_S)q).ToList();
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var elements = ExtractOperableItems(forms);
            if (elements.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            var data = new List<List<FieldData>>();
            foreach (var element in elements)
            {
                data.Add((element as FireFormData.Forms2023._1099_S).ToFieldData());
            }
            // The ControlCopy flag picks the layout that repeats one form, and DefaultData is
            // merged into the page lists either way.
            var inputData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.ControlCopy, parameters.DefaultData);
            var assm = Assembly.GetExecutingAssembly();
            var resource = assm.GetManifestResourceStream(RESOURCE_NAME);
            var generate = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Recipient);
            foreach (var item in inputData)
            {
                generate.ApplyDataToPage(item);
            }
            var filename = Path.GetTempFileName();
            generate.Save(filename);
            // The PDF is copied out of the temporary file so the file can be deleted; the stream
            // is returned at position 0.
            var memory = new MemoryStream(File.ReadAllBytes(filename));
            memory.Position = 0;
            File.Delete(filename);
            return memory;

        }


        public void Print(List<object> forms, PrintParameters parameters)
        {
            var elements = ExtractOperableItems(forms);
            if (elements.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            var data = new List<List<FieldData>>();
            foreach (var element in elements)
            {
                data.Add((element as FireFormData.Forms2023._1099_S).ToFieldData());
            }
            var inputData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.ControlCopy, parameters.DefaultData);
            var assm = Assembly.GetExecutingAssembly();
            var resource = assm.GetManifestResourceStream(RESOURCE_NAME);
            var generate = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Recipient);
            foreach (var item in inputData)
            {
                generate.ApplyDataToPage(item);
            }
            // Print hands Generate's saved files to Render together with the pre-printed offsets
            // instead of returning a stream.
            var filenames = generate.SaveToFiles();
            var render = new Render(filenames, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Example with four forms and three slots: the shared path yields pages [form1 slot1,
        /// form2 slot2, form3 slot3] and [form4 slot1]; the control-copy path yields four pages,
        /// each holding one form three times.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            var result = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var row in data)
                {
                    var rowResult = new List<FieldData>();
                    // Each repetition clones the form's fields, so the three copies can carry
                    // different suffixes without touching the input.
                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        foreach (var fieldData in row)
                        {
                            var cloned = fieldData.Clone();
                            if (cloned.Name.Contains("#"))
                            {
                                cloned.Name += i;
                            }
                            rowResult.Add(cloned);
                        }
                        if (defaultData.Count > 0)
                        {
                            // Each slot appends the full DefaultData list, so it appears three
                            // times in a control-copy page.
                            rowResult.AddRange(defaultData);
                        }
                    }
                    result.Add(rowResult);
                }
            }
            else
            {
                var formNo = 1;
                // rowResult collects the page being filled; formNo is the 1-based slot the next
                // form will occupy.
                var rowResult = new List<FieldData>();
                foreach (var row in data)
                {
                    foreach (var fieldData in row)
                    {
                        var cloned = fieldData.Clone();
                        if (cloned.Name.Contains("#"))
                        {
                            cloned.Name += formNo;
                        }
                        rowResult.Add(cloned);
                    }
                    if (defaultData.Count > 0)
                    {
                        // Only default fields whose name ends with the slot number join, e.g. slot
                        // 3 takes names ending in 3.
                        var defaultDataToAdd = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        rowResult.AddRange(defaultDataToAdd);
                    }
                    // After the third form the page is stored and formNo reset to 0, which the
                    // increment below turns into 1.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        result.Add(rowResult);
                        formNo = 0;
                        rowResult = new List<FieldData>();
                    }
                    formNo++;
                }
                // Stores a last page holding one or two forms, as when the form count is not a
                // multiple of three.
                if (rowResult.Count > 0)
                {
                    result.Add(rowResult);
                }
            }
            return result;
        }
    }
}
