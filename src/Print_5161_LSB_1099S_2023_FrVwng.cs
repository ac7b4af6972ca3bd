/*
 * Maps each 1099-S item to one page of an embedded PDF template, producing either a rewound
 * MemoryStream or files rendered through Render. PrintToPDF and Print run identical steps up to
 * saving. They filter the input to I_1099_S, convert each item to FieldData, pack those lists into
 * page lists with FillFormsData, then feed each page list to the same Generate instance. With
 * FORMS_PER_PAGE at 1, every page carries one form whose '#' fields end in 1.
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
    [FormType("1099-S"), FormYear(2023), Print("5161_LSB-1099S-2023-FrVwng.pdf")]
    public class Print_5161_LSB_1099S_2023_FrVwng : IPrint
    {
        /// <summary>
        /// Identifies the embedded template passed to Generate; a name with no matching resource
        /// leaves the resource stream null.
        /// </summary>
        public const string RESOURCE_NAME = "3a06c126-e114-4221-b001-b6b8b9005111";
        /// <summary>
        /// One slot per page: the control-copy loop runs once, and the other path closes the page
        /// after each form.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        public List<I_1099_S> ExtractOperableItems(List<object> objects)
        {
            var iType = typeof(I_1099_S);
            // Filters by runtime type, so any class implementing I_1099_S passes; entries must be
            // non-null because GetType is called on each.
            return objects.Where(q => iType.IsAssignableFrom(q.GetType())).Select(q => (I_1099_S)q).ToList();
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var elements = ExtractOperableItems(forms);
            // Throws before loading the template when no input item is a 1099-S.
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
            // GetTempFileName creates an empty file that Save fills; after its bytes are copied,
            // the file is deleted and the stream rewound for the caller.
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
            // Print skips the in-memory copy: Generate's files go straight to Render with the
            // pre-printed offsets.
            var filenames = generate.SaveToFiles();
            var render = new Render(filenames, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Produces the page lists that Generate consumes, one per page, leaving the input lists
        /// unchanged because renaming happens on clones.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            var result = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var row in data)
                {
                    var rowResult = new List<FieldData>();
                    // Slots are numbered from 1; at this file's limit of 1 each form is copied
                    // once with suffix 1.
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
                            // All of DefaultData joins every slot, unfiltered, unlike the other
                            // path.
                            rowResult.AddRange(defaultData);
                        }
                    }
                    result.Add(rowResult);
                }
            }
            else
            {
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
                        // A default field joins only when its name ends with the current slot
                        // number, e.g. slot 1 keeps names ending in 1.
                        var defaultDataToAdd = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        rowResult.AddRange(defaultDataToAdd);
                    }
                    // Reaching the limit closes the page; resetting to 0 lets the increment below
                    // restart at slot 1.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        result.Add(rowResult);
                        formNo = 0;
                        rowResult = new List<FieldData>();
                    }
                    formNo++;
                }
                // Catches a final page that never reached the limit; with one form per page
                // nothing is left over.
                if (rowResult.Count > 0)
                {
                    result.Add(rowResult);
                }
            }
            return result;
        }
    }
}
