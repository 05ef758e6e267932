namespace Zenvavan.Service.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.DB;
    using Xunit;

    /// <summary>
    /// ProjectParameter as an add-in uses it, on the Revit stand-in. Each test has its own folder
    /// of shared parameter files, and its application starts on the user's own file.
    /// </summary>
    public class ProjectParameterTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps each test's files apart, since xUnit makes a new
        /// instance for each test; Dispose deletes this folder with everything in it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly Application app = new Application();
        private readonly Document doc;
        private readonly string userFile;
        private readonly string addinFile;

        public ProjectParameterTests()
        {
            Directory.CreateDirectory(this.folder);
            this.userFile = Path.Combine(this.folder, "User.txt");
            this.addinFile = Path.Combine(this.folder, "Addin.txt");
            // Both files exist empty so that the stub's OpenSharedParameterFile opens them instead
            // of returning null.
            File.WriteAllText(this.userFile, string.Empty);
            File.WriteAllText(this.addinFile, string.Empty);
            this.app.SharedParametersFilename = this.userFile;
            this.doc = new Document(this.app);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void DefaultConstructorMakesTheAddinFileNextToTheAssembly()
        {
            // This file beside the assembly is shared by every test, so it is deleted before and
            // after, to start from nothing and to leave nothing behind.
            string path = Path.Combine(Path.GetDirectoryName(typeof(ProjectParameter).Assembly.Location), "AddinsSharedParameters.txt");
            File.Delete(path);
            var projectParameter = new ProjectParameter(this.doc);
            // Length 0 shows that the constructor alone creates the file, empty, before any
            // parameter is set.
            Assert.Equal(0, new FileInfo(path).Length);
            Assert.True(projectParameter.SetProjectStringParameter("Maker", "Who made it", BuiltInCategory.OST_Doors, BuiltInParameterGroup.PG_TEXT));
            // With no group name given, the definition lands in the group AddinsGroup.
            Assert.NotNull(this.Read(path, "AddinsGroup", "Maker"));
            File.Delete(path);
        }

        /// <summary>
        /// A null or empty group name falls back to AddinsGroup, just as the default constructor
        /// does.
        /// </summary>
        [Theory]
        [InlineData("Tests", "Tests")]
        [InlineData(null, "AddinsGroup")]
        [InlineData("", "AddinsGroup")]
        public void NamedConstructorWritesIntoThatFileAndGroup(string groupName, string expectedGroup)
        {
            var projectParameter = new ProjectParameter(this.doc, this.addinFile, groupName);
            Assert.True(projectParameter.SetProjectStringParameter("Maker", "Who made it", BuiltInCategory.OST_Doors, BuiltInParameterGroup.PG_TEXT));
            Assert.NotNull(this.Read(this.addinFile, expectedGroup, "Maker"));
            // New.txt is not created beforehand, so this shows that a named file which does not
            // exist yet gets made.
            string newFile = Path.Combine(this.folder, "New.txt");
            Assert.True(new ProjectParameter(this.doc, newFile, groupName).SetProjectStringParameter("Finish", "Surface", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_TEXT));
            Assert.NotNull(this.Read(newFile, expectedGroup, "Finish"));
        }

        [Fact]
        public void NumberParameterBindsToOneCategory()
        {
            Assert.True(this.Named().SetProjectNumberParameter("Weight", "Weight of it", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_DATA));
            var definition = this.AssertBound("Weight", ParameterType.Number, false, BuiltInParameterGroup.PG_DATA, "Walls");
            Assert.Equal("Weight of it", definition.Description);
            // The plain number form makes the definition not user-modifiable; Visible is not
            // checked here.
            Assert.False(definition.UserModifiable);
        }

        [Fact]
        public void StringParameterBindsToOneCategory()
        {
            Assert.True(this.Named().SetProjectStringParameter("Maker", "Who made it", BuiltInCategory.OST_Doors, BuiltInParameterGroup.PG_IDENTITY_DATA));
            var definition = this.AssertBound("Maker", ParameterType.Text, false, BuiltInParameterGroup.PG_IDENTITY_DATA, "Doors");
            Assert.Equal("Who made it", definition.Description);
            Assert.False(definition.UserModifiable);
        }

        [Fact]
        public void SingleCategoryFormsWithFlagsTakeTheCallersFlags()
        {
            var projectParameter = this.Named();
            // With the single flag true, Number5 and Text5 come out user-modifiable and visible;
            // with true, false, Number6 and Text6 come out user-modifiable but hidden, as the loop
            // below checks by the name's last digit.
            Assert.True(projectParameter.SetProjectNumberParameter("Number5", "tips", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_DATA, true));
            Assert.True(projectParameter.SetProjectNumberParameter("Number6", "tips", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_DATA, true, false));
            Assert.True(projectParameter.SetProjectStringParameter("Text5", "tips", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_DATA, true));
            Assert.True(projectParameter.SetProjectStringParameter("Text6", "tips", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_DATA, true, false));
            foreach (var name in new[] { "Number5", "Number6", "Text5", "Text6" })
            {
                var parameterType = name.StartsWith("Number") ? ParameterType.Number : ParameterType.Text;
                var definition = this.AssertBound(name, parameterType, false, BuiltInParameterGroup.PG_DATA, "Walls");
                Assert.True(definition.UserModifiable);
                Assert.Equal(name.EndsWith("5"), definition.Visible);
            }
        }

        [Fact]
        public void GuidStringParameterBindsOneInstanceBindingOverSeveralCategories()
        {
            var guid = Guid.NewGuid();
            // Both categories go into one instance binding in the order given, and with no group
            // argument the parameter shows under PG_TEXT; true, false gives UserModifiable true
            // and Visible false.
            Assert.True(this.Named().SetProjectStringParameter("Code", guid, true, false, BuiltInCategory.OST_Walls, BuiltInCategory.OST_Doors));
            var definition = this.AssertBound("Code", ParameterType.Text, false, BuiltInParameterGroup.PG_TEXT, "Walls", "Doors");
            Assert.Equal(guid, definition.GUID);
            Assert.True(definition.UserModifiable);
            Assert.False(definition.Visible);
        }

        [Fact]
        public void GuidStringFormsWithAGroupBindUnderIt()
        {
            var projectParameter = this.Named();
            Assert.True(projectParameter.SetProjectStringParameter("Code", Guid.NewGuid(), true, true, BuiltInParameterGroup.PG_IDENTITY_DATA, BuiltInCategory.OST_Walls));
            Assert.True(projectParameter.SetProjectStringParameter("Note", Guid.NewGuid(), true, true, BuiltInParameterGroup.PG_DATA, "A note", BuiltInCategory.OST_Doors));
            this.AssertBound("Code", ParameterType.Text, false, BuiltInParameterGroup.PG_IDENTITY_DATA, "Walls");
            Assert.Equal("A note", this.AssertBound("Note", ParameterType.Text, false, BuiltInParameterGroup.PG_DATA, "Doors").Description);
        }

        [Fact]
        public void TypeParameterBindsToElementTypes()
        {
            // The type form makes a TypeBinding, and Windows and Doors keep the order they were
            // passed in.
            Assert.True(this.Named().SetProjectStringTypeParameter("Series", Guid.NewGuid(), true, true, BuiltInCategory.OST_Windows, BuiltInCategory.OST_Doors));
            this.AssertBound("Series", ParameterType.Text, true, BuiltInParameterGroup.PG_TEXT, "Windows", "Doors");
        }

        [Fact]
        public void NumberAndLengthParametersWithGuidBindToSeveralCategories()
        {
            var projectParameter = this.Named();
            Assert.True(projectParameter.SetProjectNumberParameter("Weight", Guid.NewGuid(), true, true, BuiltInParameterGroup.PG_DATA, "Weight of it", BuiltInCategory.OST_Walls, BuiltInCategory.OST_Windows));
            Assert.True(projectParameter.SetProjectLengthParameter("Clearance", Guid.NewGuid(), true, true, BuiltInParameterGroup.PG_GEOMETRY, "Free space", BuiltInCategory.OST_Doors, BuiltInCategory.OST_Windows));
            Assert.Equal("Weight of it", this.AssertBound("Weight", ParameterType.Number, false, BuiltInParameterGroup.PG_DATA, "Walls", "Windows").Description);
            Assert.Equal("Free space", this.AssertBound("Clearance", ParameterType.Length, false, BuiltInParameterGroup.PG_GEOMETRY, "Doors", "Windows").Description);
        }

        [Fact]
        public void AnyParameterTypeIsBoundWithItsFlags()
        {
            var projectParameter = this.Named();
            // Without flags the definition is visible and user-modifiable; with false, true the
            // Depth definition comes out hidden but still user-modifiable.
            Assert.True(projectParameter.SetProjectParameter("Layers", Guid.NewGuid(), ParameterType.Integer, BuiltInParameterGroup.PG_DATA, BuiltInCategory.OST_Walls));
            Assert.True(projectParameter.SetProjectParameter("Depth", Guid.NewGuid(), false, true, ParameterType.Length, BuiltInParameterGroup.PG_GEOMETRY, BuiltInCategory.OST_Doors));
            var layers = this.AssertBound("Layers", ParameterType.Integer, false, BuiltInParameterGroup.PG_DATA, "Walls");
            Assert.True(layers.Visible);
            Assert.True(layers.UserModifiable);
            var depth = this.AssertBound("Depth", ParameterType.Length, false, BuiltInParameterGroup.PG_GEOMETRY, "Doors");
            Assert.False(depth.Visible);
            Assert.True(depth.UserModifiable);
        }

        [Fact]
        public void FailingCallsReturnFalseBindNothingAndRestoreTheUserFile()
        {
            var projectParameter = this.Named();
            // Construction already points the application at the add-in's file, and each call must
            // put the user file back, even when it fails.
            Assert.Equal(this.addinFile, this.app.SharedParametersFilename);
            // An empty name fails and returns false, and the user file is still restored.
            Assert.False(projectParameter.SetProjectStringParameter(string.Empty, Guid.NewGuid(), true, true, BuiltInCategory.OST_Walls));
            Assert.Equal(this.userFile, this.app.SharedParametersFilename);
            // The stub has no category for INVALID, so this call is expected to fail and return
            // false.
            Assert.False(projectParameter.SetProjectNumberParameter("Weight", "tips", BuiltInCategory.INVALID, BuiltInParameterGroup.PG_DATA));
            // Neither failing call may leave a binding behind.
            Assert.Empty(this.doc.ParameterBindings);
            // A null user file setting must stay null after successful calls rather than be left
            // pointing at the add-in's file.
            this.app.SharedParametersFilename = null;
            Assert.True(this.Named().SetProjectNumberParameter("Weight", "tips", BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_DATA));
            Assert.True(this.Named().SetProjectStringParameter("Code", Guid.NewGuid(), true, true, BuiltInCategory.OST_Walls));
            Assert.Null(this.app.SharedParametersFilename);
        }

        [Fact]
        public void DefinitionsAreReusedByName()
        {
            var guid = Guid.NewGuid();
            Assert.True(this.Named().SetProjectParameter("Code", guid, ParameterType.Text, BuiltInParameterGroup.PG_TEXT, BuiltInCategory.OST_Walls));
            // Code is bound in this document already, so a second bind of the same name returns
            // false, because the stub's BindingMap refuses a name it holds.
            Assert.False(this.Named().SetProjectStringParameter("Code", "tips", BuiltInCategory.OST_Doors, BuiltInParameterGroup.PG_TEXT));
            var otherDoc = new Document(this.app);
            // In a new document the call succeeds, but the definition found by name in the file is
            // the one bound: the requested Integer type and new GUID give way to the first Text
            // definition and its GUID.
            Assert.True(new ProjectParameter(otherDoc, this.addinFile, "Tests").SetProjectParameter("Code", Guid.NewGuid(), ParameterType.Integer, BuiltInParameterGroup.PG_DATA, BuiltInCategory.OST_Doors));
            var reused = otherDoc.ParameterBindings.Single();
            Assert.Equal(ParameterType.Text, reused.ParameterType);
            Assert.Equal(guid, reused.GUID);
        }

        private ProjectParameter Named()
        {
            return new ProjectParameter(this.doc, this.addinFile, "Tests");
        }

        /// <summary>
        /// Reads the definition anew from the file, as a later session would find it.
        /// </summary>
        private Definition Read(string file, string groupName, string name)
        {
            // A fresh Application rereads the file from disk without touching this.app's setting.
            var reader = new Application { SharedParametersFilename = file };
            // A missing group or definition gives null rather than throwing.
            return reader.OpenSharedParameterFile().Groups.get_Item(groupName)?.Definitions.get_Item(name);
        }

        /// <summary>
        /// Checks that the user's file is back, that the named definition is in the add-in's file
        /// with the given type, and how the document binds it; returns the definition of the file.
        /// </summary>
        private Definition AssertBound(string name, ParameterType parameterType, bool typeBinding, BuiltInParameterGroup parameterGroup, params string[] categories)
        {
            // This is checked first, because every Set call must restore the user's file before
            // returning.
            Assert.Equal(this.userFile, this.app.SharedParametersFilename);
            var definition = this.Read(this.addinFile, "Tests", name);
            Assert.Equal(parameterType, definition.ParameterType);
            // Single also fails the test when the name is bound twice or not at all.
            var bound = this.doc.ParameterBindings.Single(candidate => candidate.Name == name);
            var binding = this.doc.ParameterBindings.get_Item(bound);
            Assert.Equal(typeBinding, binding is TypeBinding);
            // The category names are compared as sequences, so their order must match the order
            // passed to the Set call.
            Assert.Equal(categories, binding.Categories.Select(category => category.Name));
            Assert.Equal(parameterGroup, this.doc.ParameterBindings.GetParameterGroup(bound));
            return definition;
        }
    }
}
