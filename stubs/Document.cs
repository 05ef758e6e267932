// Stand-in for the Revit API: a document with its categories and its parameter bindings, holding
// only what ProjectParameter, its example and its tests use.
namespace Autodesk.Revit.DB
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class Document
    {
        /// <summary>
        /// Made by the host in Revit; here the add-in's caller makes it for an application.
        /// </summary>
        public Document(Autodesk.Revit.ApplicationServices.Application application)
        {
            this.Application = application;
            this.Settings = new Settings();
            this.ParameterBindings = new BindingMap();
        }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }

        public Settings Settings { get; }

        public BindingMap ParameterBindings { get; }
    }

    public class Settings
    {
        public Settings()
        {
            this.Categories = new Categories();
        }

        public Categories Categories { get; }
    }

    /// <summary>
    /// The document's categories: one Category for each built-in category, named after it, and
    /// none for INVALID.
    /// </summary>
    public class Categories
    {
        private readonly Dictionary<BuiltInCategory, Category> categories = new Dictionary<BuiltInCategory, Category>();

        public Category get_Item(BuiltInCategory builtInCategory)
        {
            if (builtInCategory == BuiltInCategory.INVALID)
            {
                return null;
            }
            Category category;
            if (!this.categories.TryGetValue(builtInCategory, out category))
            {
                category = new Category(builtInCategory.ToString().Substring("OST_".Length));
                this.categories.Add(builtInCategory, category);
            }
            return category;
        }
    }

    public class Category
    {
        internal Category(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    public class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> categories = new List<Category>();

        /// <summary>
        /// Adds the category and returns true, or returns false when the set holds it already.
        /// </summary>
        public bool Insert(Category category)
        {
            if (category == null)
            {
                throw new ArgumentNullException(nameof(category));
            }
            if (this.categories.Contains(category))
            {
                return false;
            }
            this.categories.Add(category);
            return true;
        }

        public IEnumerator<Category> GetEnumerator()
        {
            return this.categories.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    public abstract class Binding
    {
        protected Binding(CategorySet categories)
        {
            this.Categories = categories;
        }

        public CategorySet Categories { get; }
    }

    /// <summary>
    /// Puts the parameter on each element of the categories.
    /// </summary>
    public class InstanceBinding : Binding
    {
        internal InstanceBinding(CategorySet categories) : base(categories)
        {
        }
    }

    /// <summary>
    /// Puts the parameter on the element types of the categories.
    /// </summary>
    public class TypeBinding : Binding
    {
        internal TypeBinding(CategorySet categories) : base(categories)
        {
        }
    }

    /// <summary>
    /// The document's bound definitions, in the order they were bound, each with its binding and
    /// the parameter group it shows under.
    /// </summary>
    public class BindingMap : IEnumerable<Definition>
    {
        private readonly List<Definition> definitions = new List<Definition>();
        private readonly Dictionary<string, Binding> bindings = new Dictionary<string, Binding>();
        private readonly Dictionary<string, BuiltInParameterGroup> parameterGroups = new Dictionary<string, BuiltInParameterGroup>();

        /// <summary>
        /// Binds the definition and returns true, or returns false when a definition of that name
        /// is bound in this document already.
        /// </summary>
        public bool Insert(Definition definition, Binding binding, BuiltInParameterGroup parameterGroup)
        {
            if (this.bindings.ContainsKey(definition.Name))
            {
                return false;
            }
            this.definitions.Add(definition);
            this.bindings.Add(definition.Name, binding);
            this.parameterGroups.Add(definition.Name, parameterGroup);
            return true;
        }

        public Binding get_Item(Definition definition)
        {
            return this.bindings[definition.Name];
        }

        public BuiltInParameterGroup GetParameterGroup(Definition definition)
        {
            return this.parameterGroups[definition.Name];
        }

        public IEnumerator<Definition> GetEnumerator()
        {
            return this.definitions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
