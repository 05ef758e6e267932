// Stand-in for the Revit API: Revit is a CAD host that can't be had here, so this plain working
// replacement holds only what ProjectParameter, its example and its tests use.
namespace Autodesk.Revit.ApplicationServices
{
    using System.IO;
    using Autodesk.Revit.DB;

    /// <summary>
    /// The host application: its shared parameter file setting and its factory of bindings.
    /// </summary>
    public class Application
    {
        public Application()
        {
            this.Create = new Autodesk.Revit.Creation.Application();
        }

        public string SharedParametersFilename { get; set; }

        public Autodesk.Revit.Creation.Application Create { get; }

        /// <summary>
        /// Reads the file that SharedParametersFilename names, or returns null when the name is
        /// empty or no such file exists.
        /// </summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(this.SharedParametersFilename) || !File.Exists(this.SharedParametersFilename))
            {
                return null;
            }
            return new DefinitionFile(this.SharedParametersFilename);
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Application
    {
        public CategorySet NewCategorySet()
        {
            return new CategorySet();
        }

        public InstanceBinding NewInstanceBinding(CategorySet categorySet)
        {
            return new InstanceBinding(categorySet);
        }

        public TypeBinding NewTypeBinding(CategorySet categorySet)
        {
            return new TypeBinding(categorySet);
        }
    }
}
