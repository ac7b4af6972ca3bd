/*
 * Fills an embedded PDF template with 1099-S data and either returns the result as an in-memory
 * stream or passes saved files to Render. Both public methods follow the same steps. They keep the
 * I_1099_S items and turn each into a FieldData list. FillFormsData groups those lists into
 * per-page lists, and each page list is applied to a single Generate in order. FORMS_PER_PAGE
 * drives the grouping, and at 0 each form yields exactly one page list.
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
    [FormType("1099-S"), FormYear(2023), Print("5161_LSB-1099S-2023-Backer.pdf")]
    public class Print_5161_LSB_1099S_2023_Backer : IPrint
    {
        /// <summary>
        /// Manifest resource name of the PDF template; GetManifestResourceStream returns null when
        /// no embedded resource has this exact name.
        /// </summary>
        public const string RESOURCE_NAME = "fe767678-0625-4df1-a833-0150203b894d";
        /// <summary>
        /// At 0 the control-copy path emits an empty field list per form, since its slot loop never
        /// runs; the other path closes a page after every form.
        /// </summary>
        public const int FORMS_PER_PAGE = 0;

        /// <summary>
        /// Keeps, in input order, the items whose runtime type implements I_1099_S and drops the
        /// rest; a null entry throws, since GetType is called on it.
        /// </summary>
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
            // A control copy selects the path that repeats each form's fields across the page's
            // slots.
            var inputData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.ControlCopy, parameters.DefaultData);
            var assm = Assembly.GetExecutingAssembly();
            var resource = assm.GetManifestResourceStream(RESOURCE_NAME);
            var generate = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Recipient);
            foreach (var item in inputData)
            {
                generate.ApplyDataToPage(item);
            }
            // The saved file is read fully into memory and then deleted, so no temporary file
            // outlives the call once Save succeeds.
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
            // Here Generate writes its own files, and Render receives them with the pre-printed
            // position and size offsets.
            var filenames = generate.SaveToFiles();
            var render = new Render(filenames, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Turns one field list per form into one field list per page; names are changed only on
        /// clones, never on the caller's FieldData objects.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            var result = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var row in data)
                {
                    var rowResult = new List<FieldData>();
                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        foreach (var fieldData in row)
                        {
                            var cloned = fieldData.Clone();
                            // A name containing '#' gets its slot number appended, so in slot 2 it
                            // ends in 2; other names pass through unchanged.
                            if (cloned.Name.Contains("#"))
                            {
                                cloned.Name += i;
                            }
                            rowResult.Add(cloned);
                        }
                        // Each slot adds the whole DefaultData list, with the same instances every
                        // time.
                        if (defaultData.Count > 0)
                        {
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
                        // Only default fields whose names end in the current slot number join this
                        // form.
                        var defaultDataToAdd = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        rowResult.AddRange(defaultDataToAdd);
                    }
                    // With a limit of 0 this is true for every form, so each form becomes its own
                    // page and formNo returns to 1 after the increment below.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        result.Add(rowResult);
                        formNo = 0;
                        rowResult = new List<FieldData>();
                    }
                    formNo++;
                }
                // Keeps a partly filled last page; at this file's limit rowResult is already empty
                // here.
                if (rowResult.Count > 0)
                {
                    result.Add(rowResult);
                }
            }
            return result;
        }
    }
}
