/*
 * Produces a PDF from an embedded template and 1099-S data, returned as a MemoryStream by
 * PrintToPDF or passed as files to Render by Print. Each method filters its input to I_1099_S and
 * converts every item to a FieldData list. FillFormsData regroups those lists into page lists,
 * which are applied to one Generate in sequence. Because FORMS_PER_PAGE is 0, FillFormsData gives
 * one page list per form.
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
    [FormType("1099-S"), FormYear(2023), Print("5162_LSC-1099S-2023-Backer.pdf")]
    public class Print_5162_LSC_1099S_2023_Backer : IPrint
    {
        /// <summary>
        /// Name of the embedded PDF template; it must match a manifest resource of this assembly,
        /// or the stream passed to Generate is null.
        /// </summary>
        public const string RESOURCE_NAME = "54f9f028-e945-4022-927e-390838d671ba";
        /// <summary>
        /// Zero slots: in the control-copy path the slot loop is skipped, so each form's page list
        /// is empty; in the other path each form closes its own page.
        /// </summary>
        public const int FORMS_PER_PAGE = 0;

        public List<I_1099_S> ExtractOperableItems(List<object> objects)
        {
            var iType = typeof(I_1099_S);
            // The runtime type test keeps subclasses and other implementers of I_1099_S and
            // preserves order; null entries throw on GetType.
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
            // ControlCopy chooses the repeat-per-slot path in FillFormsData.
            var inputData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.ControlCopy, parameters.DefaultData);
            var assm = Assembly.GetExecutingAssembly();
            var resource = assm.GetManifestResourceStream(RESOURCE_NAME);
            var generate = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Recipient);
            foreach (var item in inputData)
            {
                generate.ApplyDataToPage(item);
            }
            // Output goes through a temporary file, which is deleted once its bytes are copied
            // into the returned stream.
            var filename = Path.GetTempFileName();
            generate.Save(filename);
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
            // Print leaves the saved files to Render, which also gets the pre-printed position and
            // size offsets.
            var filenames = generate.SaveToFiles();
            var render = new Render(filenames, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Regroups per-form field lists into per-page lists; renames apply to clones, so the
        /// caller's FieldData objects keep their names.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            var result = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var row in data)
                {
                    var rowResult = new List<FieldData>();
                    // Runs once per slot from 1 to numberOfFormsPerPage; nothing is added when
                    // that is 0, as here.
                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        foreach (var fieldData in row)
                        {
                            var cloned = fieldData.Clone();
                            // The slot number is appended to names containing '#', e.g. in slot 1
                            // a name ending in '#' becomes one ending in '#1'.
                            if (cloned.Name.Contains("#"))
                            {
                                cloned.Name += i;
                            }
                            rowResult.Add(cloned);
                        }
                        if (defaultData.Count > 0)
                        {
                            // DefaultData is added whole per slot, without cloning or filtering.
                            rowResult.AddRange(defaultData);
                        }
                    }
                    result.Add(rowResult);
                }
            }
            else
            {
                // formNo counts slots from 1 on the page being filled in rowResult.
                var formNo = 1;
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
                        // Only default fields whose names end with the slot number are kept for
                        // this form.
                        var defaultDataToAdd = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        rowResult.AddRange(defaultDataToAdd);
                    }
                    // Any formNo satisfies this at a limit of 0, so every form is stored as its
                    // own page and formNo goes back to 1.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        result.Add(rowResult);
                        formNo = 0;
                        rowResult = new List<FieldData>();
                    }
                    formNo++;
                }
                // Adds a trailing partial page if one remains; at this file's limit none does.
                if (rowResult.Count > 0)
                {
                    result.Add(rowResult);
                }
            }
            return result;
        }
    }
}
