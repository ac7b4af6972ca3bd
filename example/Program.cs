/*
 * Reads the command line, finds the print class whose PrintAttribute names the given template
 * file, loads forms and default fields from a JSON forms file, and either writes one PDF or sends
 * the pages to the printer. Flags may appear anywhere; everything else is positional. Any
 * exception ends the run with its message on standard error and exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using FireFormInterfaces;
using FireFormPDF;
namespace Example
{
    /// <summary>
    /// Does a host's part: finds the print class of a template file and runs it on a forms file.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Flags switch options on and are taken out of the argument list before the positional
        /// arguments are counted.
        /// </summary>
        private static readonly string[] Flags = { "--draft", "--recipient", "--control" };

        public static int Main(string[] args)
        {
            var flags = args.Where(arg => Flags.Contains(arg)).ToList();
            var rest = args.Where(arg => !Flags.Contains(arg)).ToList();
            var printAt = rest.IndexOf("--print");
            // Either three positional arguments (template, forms, output PDF) or seven with
            // --print third, as in "t.pdf f.json --print 10 20 61.2 79.2"; --print in any other
            // place or any other count gives the usage message.
            if (rest.Count != (printAt == 2 ? 7 : 3))
            {
                Console.Error.WriteLine("usage: <template file> <forms.json> (<out.pdf> | --print X Y W H) [--draft] [--recipient] [--control]");
                return 1;
            }
            try
            {
                // Searches the assembly that holds Generate for an IPrint type whose
                // PrintAttribute file name equals the first argument exactly, taking the first
                // match.
                var printClass = typeof(Generate).Assembly.GetTypes().FirstOrDefault(type => typeof(IPrint).IsAssignableFrom(type) && type.GetCustomAttribute<PrintAttribute>()?.FileName == rest[0]);
                if (printClass == null)
                {
                    throw new Exception("No print class prints " + rest[0]);
                }
                Console.WriteLine(printClass.Name + ": form " + printClass.GetCustomAttribute<FormTypeAttribute>().FormType + ", year " + printClass.GetCustomAttribute<FormYearAttribute>().FormYear);
                var file = JsonSerializer.Deserialize<FormsFile>(File.ReadAllText(rest[1]));
                // IPrint takes a plain object list, so the typed forms are boxed here.
                var forms = file.Forms.Cast<object>().ToList();
                var parameters = new PrintParameters
                {
                    IsDraft = flags.Contains("--draft"),
                    PrintType = flags.Contains("--recipient") ? PrintParameters.PrintTypeEnum.Recipient : PrintParameters.PrintTypeEnum.Filer,
                    FormKind = flags.Contains("--control") ? PrintParameters.FormKindEnum.ControlCopy : PrintParameters.FormKindEnum.Original,
                    DefaultData = file.DefaultData ?? new List<FieldData>()
                };
                var print = (IPrint)Activator.CreateInstance(printClass);
                if (printAt == 2)
                {
                    // Invariant culture makes "61.2" parse the same in every locale; a bad number
                    // throws and is reported like any other error.
                    var numbers = rest.Skip(3).Select(number => float.Parse(number, CultureInfo.InvariantCulture)).ToList();
                    // The first two numbers move the page's top-left corner and the last two are
                    // added to its width and height, both in PDF points.
                    parameters.PrePrintedOffset = new PointF(numbers[0], numbers[1]);
                    parameters.PrePrintedSizeOffset = new SizeF(numbers[2], numbers[3]);
                    print.Print(forms, parameters);
                    Console.WriteLine("Sent the pages to the printer.");
                }
                else
                {
                    var pdf = print.PrintToPDF(forms, parameters);
                    // File.Create replaces an existing output file.
                    using (var output = File.Create(rest[2]))
                    {
                        pdf.CopyTo(output);
                    }
                    Console.WriteLine("Wrote " + rest[2]);
                }
                return 0;
            }
            catch (Exception error)
            {
                Console.Error.WriteLine(error.Message);
                return 1;
            }
        }
    }
}
