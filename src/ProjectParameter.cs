/*
 * Binds shared-parameter definitions to categories of a Revit document as project parameters. Each
 * constructor points the application's shared parameter file at an add-in file, creating that file
 * empty when it is missing, after first keeping the file that was open before. The Group property
 * finds or creates one named group in that file. Each Set method looks a definition up there by
 * name and creates it only when absent, then gathers the requested built-in categories into a
 * category set, wraps them in an instance or type binding and inserts the binding into the
 * document. Each Set method's finally block points the application back at the earlier file, and
 * every one of them reports failure as false.
 */
namespace Zenvavan.Service
{
    using System;
    using System.IO;
    using System.Reflection;
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.DB;
    using System.Windows.Forms;

    /// <summary>
    /// One instance serves one document, and the two constructors differ only in where the add-in
    /// file lives and which group name is used. Construction already switches the application's
    /// shared parameter file, and only the Set methods switch it back, so the application keeps
    /// pointing at the add-in file until a Set method runs.
    /// </summary>
    public class ProjectParameter
    {
        /// <summary>
        /// Backing field for App, filled on first access from the document and then reused.
        /// </summary>
        private Autodesk.Revit.ApplicationServices.Application app;
        /// <summary>
        /// Full path of the shared parameter file this instance writes definitions into; the
        /// constructors make sure it exists before Revit opens it.
        /// </summary>
        private string _sharedFilePath;
        /// <summary>
        /// Name of the group inside the add-in file; never null or empty after construction,
        /// because both constructors fall back to AddinsGroup.
        /// </summary>
        private string groupName;
        /// <summary>
        /// Cached result of Group; null until Group is first read.
        /// </summary>
        private Autodesk.Revit.DB.DefinitionGroup _group;
        /// <summary>
        /// Shared parameter file that was open before the constructor switched files; only its
        /// Filename is used, to switch back, and the restore lines use ?. so a null here yields a
        /// null filename.
        /// </summary>
        private Autodesk.Revit.DB.DefinitionFile olddefinitionFile;
        /// <summary>
        /// The add-in file opened after the switch; Group reads and creates groups in it, so it
        /// must be set before Group is first used.
        /// </summary>
        private Autodesk.Revit.DB.DefinitionFile newdefinitionFile;

        /// <summary>
        /// Uses AddinsSharedParameters.txt next to the executing assembly and the group
        /// AddinsGroup. Doc is assigned first because App reads the application from it.
        /// </summary>
        public ProjectParameter(Autodesk.Revit.DB.Document doc)
        {
            this.Doc = doc;

            // DirectoryName of the assembly location, plus a backslash and the file name: an
            // assembly in folder D gives D\AddinsSharedParameters.txt.
            this._sharedFilePath = new System.IO.FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + "\\AddinsSharedParameters.txt";
            if (!System.IO.File.Exists(this._sharedFilePath))
            {
                // File.Create returns an open stream; closing it at once leaves an empty file and
                // releases the handle before Revit opens the path.
                System.IO.File.Create(this._sharedFilePath).Close();
            }
            // Read before the filename is changed, because afterwards OpenSharedParameterFile
            // would return the add-in file instead of the one the user had set.
            this.olddefinitionFile = this.App.OpenSharedParameterFile();
            this.App.SharedParametersFilename = this._sharedFilePath;
            // Opening again after the switch gives the definition file that Group and all Set
            // methods write into.
            this.newdefinitionFile = this.App.OpenSharedParameterFile();
            this.groupName = "AddinsGroup";
        }

        /// <summary>
        /// Variant taking the shared parameter file path and group name from the caller; the path
        /// is used exactly as given.
        /// </summary>
        public ProjectParameter(Autodesk.Revit.DB.Document doc, string sharedFilePath, string groupName)
        {
            this.Doc = doc;
            this._sharedFilePath = sharedFilePath;
            if (!System.IO.File.Exists(this._sharedFilePath))
            {
                System.IO.File.Create(this._sharedFilePath).Close();
            }
            // The same ordering applies as in the default constructor: create the file when it is
            // missing, capture the user's file, switch to the given path, then open it.
            this.olddefinitionFile = this.App.OpenSharedParameterFile();
            this.App.SharedParametersFilename = this._sharedFilePath;
            this.newdefinitionFile = this.App.OpenSharedParameterFile();
            // For example, null or "" becomes AddinsGroup, while "Walls" is kept as is.
            this.groupName = string.IsNullOrEmpty(groupName) ? "AddinsGroup" : groupName;
        }

        /// <summary>
        /// When true, a failing Set method shows the base exception, stack trace and message in a
        /// MessageBox before returning false. It defaults to false, so failures are silent unless a
        /// caller sets it.
        /// </summary>
        public bool ShowError { get; set; }

        /// <summary>
        /// Lazily taken from Doc.Application and cached in app, so Doc has to be set before the
        /// first read; both constructors do that on their first line.
        /// </summary>
        private Autodesk.Revit.ApplicationServices.Application App
        {
            get
            {
                return this.app ?? (this.app = this.Doc.Application);
            }
        }

        /// <summary>
        /// The document the bindings are inserted into and whose category list supplies the
        /// categories.
        /// </summary>
        private Document Doc { get; set; }

        /// <summary>
        /// Finds the group named groupName in the add-in file, creating it when missing, and caches
        /// it in _group. Later reads return the cached group without looking it up again, so the
        /// group stays fixed for the life of the instance.
        /// </summary>
        private DefinitionGroup Group
        {
            get
            {
                if (this._group == null)
                {
                    // A null result here sends control to Create; an existing group with this name
                    // is reused.
                    var group = this.newdefinitionFile.Groups.get_Item(this.groupName);
                    if (group == null)
                    {
                        group = this.newdefinitionFile.Groups.Create(this.groupName);
                    }
                    // Assignment and return in one step: the found or new group is stored so the
                    // next read takes the else branch.
                    return this._group = group;
                }
                else
                {
                    return this._group;
                }
            }
        }

        /// <summary>
        /// Adds a Number definition to the group when no definition of that name exists there, then
        /// binds it per instance to one category under builtInParameterGroup. A new definition is
        /// not modifiable by users and carries stringTips as its description. Returns the result of
        /// ParameterBindings.Insert, or false when anything throws.
        /// </summary>
        public bool SetProjectNumberParameter(string nameParameter, string stringTips, Autodesk.Revit.DB.BuiltInCategory buildInCategoryId, Autodesk.Revit.DB.BuiltInParameterGroup builtInParameterGroup)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;

                // Lookup is by name only: when a definition with this name already exists, it is
                // bound as it is, and its type, description and flags are not changed to match
                // this call. For example, an existing Text definition with this name is bound even
                // though this overload would have created a Number.
                definition = this.Group.Definitions.get_Item(nameParameter);

                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Number);
                    // Fixed to false in this overload; the next overload takes the value from the
                    // caller.
                    ct.UserModifiable = false;
                    ct.Description = stringTips;
                    definition = this.Group.Definitions.Create(ct);
                }

                // The category set holds exactly one category here, taken from the document's
                // category list by built-in id.
                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                categorySet.Insert(category);
                // An instance binding puts the parameter on each element of the bound category
                // rather than on its types.
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                // Insert changes the document, which Revit allows only while a transaction is open
                // on it, so callers must open one first. An exception from here ends up in the
                // catch, and the method returns false.
                bool status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);
                // Switches back to the file that was open before construction. The finally block
                // does the same again, so the switch back also happens on the exception path.
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;

                return status;
            }
            catch (System.Exception ex)
            {
                // Shown only when ShowError is set. Either way the exception is swallowed and the
                // caller sees false, the same value a failed Insert gives.
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                // Runs after both return paths, so from here on the application points at the
                // earlier file, or gets a null filename when none was open at construction.
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Same as the four-argument Number overload, except that userModifiable decides whether
        /// users may edit values of a newly created definition. It has no effect when the name
        /// already exists in the group.
        /// </summary>
        public bool SetProjectNumberParameter(string nameParameter, string stringTips, Autodesk.Revit.DB.BuiltInCategory buildInCategoryId, Autodesk.Revit.DB.BuiltInParameterGroup builtInParameterGroup, bool userModifiable)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;

                definition = this.Group.Definitions.get_Item(nameParameter);

                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Number);
                    ct.UserModifiable = userModifiable;
                    ct.Description = stringTips;
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                categorySet.Insert(category);
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                bool status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Number overload that also sets Visible from isVisible on a newly created definition; an
        /// existing definition keeps its own visibility and modifiability.
        /// </summary>
        public bool SetProjectNumberParameter(string nameParameter, string stringTips, Autodesk.Revit.DB.BuiltInCategory buildInCategoryId, Autodesk.Revit.DB.BuiltInParameterGroup builtInParameterGroup, bool userModifiable, bool isVisible)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;

                definition = this.Group.Definitions.get_Item(nameParameter);

                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Number);
                    ct.UserModifiable = userModifiable;
                    ct.Visible = isVisible;
                    ct.Description = stringTips;
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                categorySet.Insert(category);
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                bool status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Text counterpart of the first Number overload: a new definition gets ParameterType.Text,
        /// is not user-modifiable and is bound per instance to one category.
        /// </summary>
        public bool SetProjectStringParameter(string nameParameter, string stringTips, Autodesk.Revit.DB.BuiltInCategory buildInCategoryId, Autodesk.Revit.DB.BuiltInParameterGroup builtInParameterGroup)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;

                definition = this.Group.Definitions.get_Item(nameParameter);

                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Text);
                    ct.UserModifiable = false;
                    ct.Description = stringTips;
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                categorySet.Insert(category);
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                bool status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Text overload with a caller-chosen userModifiable flag for a newly created definition.
        /// </summary>
        public bool SetProjectStringParameter(string nameParameter, string stringTips, Autodesk.Revit.DB.BuiltInCategory buildInCategoryId, Autodesk.Revit.DB.BuiltInParameterGroup builtInParameterGroup, bool userModifiable)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;

                definition = this.Group.Definitions.get_Item(nameParameter);

                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Text);
                    ct.UserModifiable = userModifiable;
                    ct.Description = stringTips;
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                categorySet.Insert(category);
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                bool status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Text overload that also takes isVisible; both flags apply only when the definition is
        /// created here.
        /// </summary>
        public bool SetProjectStringParameter(string nameParameter, string stringTips, Autodesk.Revit.DB.BuiltInCategory buildInCategoryId, Autodesk.Revit.DB.BuiltInParameterGroup builtInParameterGroup, bool userModifiable, bool isVisible)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;

                definition = this.Group.Definitions.get_Item(nameParameter);

                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Text);
                    ct.UserModifiable = userModifiable;
                    ct.Visible = isVisible;
                    ct.Description = stringTips;
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                categorySet.Insert(category);
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                bool status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Binds a Text definition per type rather than per instance, to every category passed in,
        /// and always under PG_TEXT. Unlike the one-category overloads, a new definition gets the
        /// caller's GUID and no description.
        /// </summary>
        public bool SetProjectStringTypeParameter(string nameParameter, Guid guid, bool userModifiable, bool isVisible, params Autodesk.Revit.DB.BuiltInCategory[] buildInCategoriesId)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;
                definition = this.Group.Definitions.get_Item(nameParameter);
                if (definition == null)
                {
                    // GUID sets the identity Revit stores for the shared parameter. It is used
                    // only when the definition is created here, so an existing definition with
                    // this name keeps its own GUID.
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Text)
                    {
                        UserModifiable = userModifiable,
                        Visible = isVisible,
                        GUID = guid
                    };
                    definition = this.Group.Definitions.Create(ct);
                }

                var builtInParameterGroup = BuiltInParameterGroup.PG_TEXT;
                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                // Each id is looked up in the document's categories and added to the same set, so
                // one binding covers all of them; with no ids passed, the set stays empty.
                foreach (var buildInCategoryId in buildInCategoriesId)
                {
                    Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                    categorySet.Insert(category);
                }
                // A type binding puts the parameter on the element types of these categories, so
                // all instances of a type share one value.
                Autodesk.Revit.DB.TypeBinding typeBinding = this.App.Create.NewTypeBinding(categorySet);

                // Unlike the one-category overloads, there is no switch back before return; the
                // finally block alone restores the earlier file.
                var status = this.Doc.ParameterBindings.Insert(definition, typeBinding, builtInParameterGroup);

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Same as the type-binding method above but with an instance binding: Text, the caller's
        /// GUID and flags, the PG_TEXT group and any number of categories.
        /// </summary>
        public bool SetProjectStringParameter(string nameParameter, Guid guid, bool userModifiable, bool isVisible, params Autodesk.Revit.DB.BuiltInCategory[] buildInCategoriesId)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;
                definition = this.Group.Definitions.get_Item(nameParameter);
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Text)
                    {
                        UserModifiable = userModifiable,
                        Visible = isVisible,
                        GUID = guid
                    };
                    definition = this.Group.Definitions.Create(ct);
                }

                var builtInParameterGroup = BuiltInParameterGroup.PG_TEXT;
                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                foreach (var buildInCategoryId in buildInCategoriesId)
                {
                    Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                    categorySet.Insert(category);
                }
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                var status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Instance-bound Text overload in which the caller also chooses the parameter group the
        /// value is shown under.
        /// </summary>
        public bool SetProjectStringParameter(string nameParameter, Guid guid, bool userModifiable, bool isVisible, BuiltInParameterGroup builtInParameterGroup, params Autodesk.Revit.DB.BuiltInCategory[] buildInCategoriesId)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;
                definition = this.Group.Definitions.get_Item(nameParameter);
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Text)
                    {
                        UserModifiable = userModifiable,
                        Visible = isVisible,
                        GUID = guid
                    };
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                foreach (var buildInCategoryId in buildInCategoriesId)
                {
                    Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                    categorySet.Insert(category);
                }
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                var status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Extends the previous overload with a description for a newly created definition; an
        /// existing definition keeps its own description.
        /// </summary>
        public bool SetProjectStringParameter(string nameParameter, Guid guid, bool userModifiable, bool isVisible, BuiltInParameterGroup builtInParameterGroup, string description, params Autodesk.Revit.DB.BuiltInCategory[] buildInCategoriesId)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;
                definition = this.Group.Definitions.get_Item(nameParameter);
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Text)
                    {
                        UserModifiable = userModifiable,
                        Visible = isVisible,
                        GUID = guid,
                        Description = description
                    };
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                foreach (var buildInCategoryId in buildInCategoriesId)
                {
                    Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                    categorySet.Insert(category);
                }
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                var status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Number counterpart of the previous Text overload, bound per instance, with the caller's
        /// GUID, flags, parameter group, description and any number of categories.
        /// </summary>
        public bool SetProjectNumberParameter(string nameParameter, Guid guid, bool userModifiable, bool isVisible, BuiltInParameterGroup builtInParameterGroup, string description, params BuiltInCategory[] buildInCategoriesId)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;
                definition = this.Group.Definitions.get_Item(nameParameter);
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Number)
                    {
                        UserModifiable = userModifiable,
                        Visible = isVisible,
                        GUID = guid,
                        Description = description
                    };
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                foreach (var buildInCategoryId in buildInCategoriesId)
                {
                    Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                    categorySet.Insert(category);
                }
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                var status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Length counterpart of the previous overload: a new definition gets ParameterType.Length,
        /// so its values are lengths rather than plain numbers.
        /// </summary>
        public bool SetProjectLengthParameter(string nameParameter, Guid guid, bool userModifiable, bool isVisible, BuiltInParameterGroup builtInParameterGroup, string description, params Autodesk.Revit.DB.BuiltInCategory[] buildInCategoriesId)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;
                definition = this.Group.Definitions.get_Item(nameParameter);
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, ParameterType.Length)
                    {
                        UserModifiable = userModifiable,
                        Visible = isVisible,
                        GUID = guid,
                        Description = description
                    };
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                foreach (var buildInCategoryId in buildInCategoriesId)
                {
                    Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                    categorySet.Insert(category);
                }
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                var status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Most general overload: the caller picks the parameter type, while a newly created
        /// definition is always user-modifiable and visible. Binding is per instance, to all passed
        /// categories, under the given group.
        /// </summary>
        public bool SetProjectParameter(string nameParameter, Guid guid, ParameterType parameterType, BuiltInParameterGroup builtInParameterGroup, params Autodesk.Revit.DB.BuiltInCategory[] buildInCategoriesId)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;
                definition = this.Group.Definitions.get_Item(nameParameter);
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, parameterType)
                    {
                        UserModifiable = true,
                        Visible = true,
                        GUID = guid
                    };
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                foreach (var buildInCategoryId in buildInCategoriesId)
                {
                    Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                    categorySet.Insert(category);
                }
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                var status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }

        /// <summary>
        /// Like the previous overload but with caller-set flags. Note the argument order, visible
        /// before modifity, which is the reverse of the userModifiable, isVisible order in the
        /// other overloads; modifity goes to UserModifiable.
        /// </summary>
        public bool SetProjectParameter(string nameParameter, Guid guid, bool visible, bool modifity, ParameterType parameterType, BuiltInParameterGroup builtInParameterGroup, params Autodesk.Revit.DB.BuiltInCategory[] buildInCategoriesId)
        {
            try
            {
                Autodesk.Revit.DB.Definition definition = null;
                definition = this.Group.Definitions.get_Item(nameParameter);
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions ct = new ExternalDefinitionCreationOptions(nameParameter, parameterType)
                    {
                        UserModifiable = modifity,
                        Visible = visible,
                        GUID = guid
                    };
                    definition = this.Group.Definitions.Create(ct);
                }

                Autodesk.Revit.DB.CategorySet categorySet = this.App.Create.NewCategorySet();

                foreach (var buildInCategoryId in buildInCategoriesId)
                {
                    Autodesk.Revit.DB.Category category = this.Doc.Settings.Categories.get_Item(buildInCategoryId);
                    categorySet.Insert(category);
                }
                Autodesk.Revit.DB.InstanceBinding instanceBinding = this.App.Create.NewInstanceBinding(categorySet);

                var status = this.Doc.ParameterBindings.Insert(definition, instanceBinding, builtInParameterGroup);

                return status;
            }
            catch (System.Exception ex)
            {
                if (this.ShowError)
                    MessageBox.Show(ex.GetBaseException() + "\n" + ex.StackTrace + "\n" + ex.Message);
                return false;
            }
            finally
            {
                // As in every Set method, the switch back runs whether Insert succeeded, returned
                // false or threw.
                this.App.SharedParametersFilename = this.olddefinitionFile?.Filename;
            }
        }
    }
}
