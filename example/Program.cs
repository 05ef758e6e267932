namespace Zenvavan.Service.Example
{
    using System;
    using System.IO;
    using System.Linq;
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.DB;

    /// <summary>
    /// Does an add-in's part: binds shared parameters to a document and prints what came of it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The folder is reused across runs; CreateDirectory does nothing when it exists, and
            // the two writes below empty both files each run.
            string folder = Path.Combine(Path.GetTempPath(), "zenvavan-example");
            Directory.CreateDirectory(folder);
            string userFile = Path.Combine(folder, "UserSharedParameters.txt");
            string namedFile = Path.Combine(folder, "NamedSharedParameters.txt");
            // Both files must exist, because the stub's OpenSharedParameterFile gives null for a
            // missing file; an empty file reads as one with no groups.
            File.WriteAllText(userFile, string.Empty);
            File.WriteAllText(namedFile, string.Empty);
            // This is the user's own file, which the tests expect ProjectParameter to set back
            // after each call, as the later print of SharedParametersFilename shows.
            var application = new Application { SharedParametersFilename = userFile };
            var document = new Document(application);

            var addin = new ProjectParameter(document);
            Print("number on walls", addin.SetProjectNumberParameter("Weight", "Weight of the element", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_DATA));
            Print("text on doors", addin.SetProjectStringParameter("Maker", "Who made it", BuiltInCategory.OST_Doors, BuiltInParameterGroup.PG_IDENTITY_DATA));
            Print("GUID text on walls and doors", addin.SetProjectStringParameter("Code", new Guid("6f1c2a52-3a0e-4d57-9a63-0c8e1c7a4b01"), true, true, BuiltInCategory.OST_Walls, BuiltInCategory.OST_Doors));
            Print("type text on windows", addin.SetProjectStringTypeParameter("Series", new Guid("6f1c2a52-3a0e-4d57-9a63-0c8e1c7a4b02"), true, true, BuiltInCategory.OST_Windows));
            // The tests expect an empty name to make a call return false, so this prints False and
            // binds nothing.
            Print("empty name", addin.SetProjectNumberParameter(string.Empty, "No name", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_DATA));

            var named = new ProjectParameter(document, namedFile, "Sizes");
            Print("length on doors and windows", named.SetProjectLengthParameter("Clearance", new Guid("6f1c2a52-3a0e-4d57-9a63-0c8e1c7a4b03"), true, true, BuiltInParameterGroup.PG_GEOMETRY, "Free space around it", BuiltInCategory.OST_Doors, BuiltInCategory.OST_Windows));
            Print("integer on walls", named.SetProjectParameter("Layers", new Guid("6f1c2a52-3a0e-4d57-9a63-0c8e1c7a4b04"), ParameterType.Integer, BuiltInParameterGroup.PG_DATA, BuiltInCategory.OST_Walls));

            Console.WriteLine();
            Console.WriteLine("Bindings of the document:");
            // BindingMap yields definitions in the order they were bound, and each lookup below
            // goes by the definition's name.
            foreach (var definition in document.ParameterBindings)
            {
                var binding = document.ParameterBindings.get_Item(definition);
                // Category names are the built-in names without OST_, so OST_Walls prints as
                // Walls.
                Console.WriteLine("  {0}: {1} on {2}, {3}", definition.Name, binding is TypeBinding ? "type" : "instance", string.Join(", ", binding.Categories.Select(category => category.Name)), document.ParameterBindings.GetParameterGroup(definition));
            }
            Console.WriteLine();
            Console.WriteLine("SharedParametersFilename: " + application.SharedParametersFilename);
            Console.WriteLine();
            Console.WriteLine("The add-in's shared parameter file:");
            // The default-constructed ProjectParameter writes its definitions into this file next
            // to the assembly, as the tests check.
            Console.WriteLine(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddinsSharedParameters.txt")));
        }

        private static void Print(string call, bool result)
        {
            Console.WriteLine("{0}: {1}", call, result);
        }
    }
}
