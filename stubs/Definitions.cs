// Stand-in for the Revit API: a shared parameter file with its groups and definitions, kept in
// the file's tab-separated text form, holding only what ProjectParameter, its example and its
// tests use.
namespace Autodesk.Revit.DB
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// A shared parameter file, read whole when it is opened and written whole again as soon as a
    /// group or a definition is created in it.
    /// </summary>
    public class DefinitionFile
    {
        internal DefinitionFile(string filename)
        {
            this.Filename = filename;
            this.Groups = new DefinitionGroups(this);
            foreach (var line in File.ReadAllLines(filename))
            {
                var fields = line.Split('\t');
                if (fields[0] == "GROUP")
                {
                    this.Groups.Add(int.Parse(fields[1]), fields[2]);
                }
                else if (fields[0] == "PARAM")
                {
                    var parameterType = (ParameterType)Enum.Parse(typeof(ParameterType), fields[3], true);
                    var definition = new Definition(fields[2], parameterType, new Guid(fields[1]), fields[6] == "1", fields[8] == "1", fields[7]);
                    this.Groups.Single(group => group.Id == int.Parse(fields[5])).Definitions.Add(definition);
                }
            }
        }

        public string Filename { get; }

        public DefinitionGroups Groups { get; }

        internal void Save()
        {
            var lines = new List<string> { "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME" };
            lines.AddRange(this.Groups.Select(group => "GROUP\t" + group.Id + "\t" + group.Name));
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            foreach (var group in this.Groups)
            {
                foreach (var definition in group.Definitions)
                {
                    lines.Add(string.Join("\t", "PARAM", definition.GUID, definition.Name, definition.ParameterType.ToString().ToUpperInvariant(), string.Empty, group.Id, definition.Visible ? 1 : 0, definition.Description, definition.UserModifiable ? 1 : 0));
                }
            }
            File.WriteAllLines(this.Filename, lines);
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly DefinitionFile file;
        private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();

        internal DefinitionGroups(DefinitionFile file)
        {
            this.file = file;
        }

        public DefinitionGroup get_Item(string name)
        {
            return this.groups.FirstOrDefault(group => group.Name == name);
        }

        public DefinitionGroup Create(string name)
        {
            var group = this.Add(this.groups.Select(existing => existing.Id).DefaultIfEmpty().Max() + 1, name);
            this.file.Save();
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator()
        {
            return this.groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal DefinitionGroup Add(int id, string name)
        {
            var group = new DefinitionGroup(this.file, id, name);
            this.groups.Add(group);
            return group;
        }
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, int id, string name)
        {
            this.Id = id;
            this.Name = name;
            this.Definitions = new Definitions(file);
        }

        public string Name { get; }

        public Definitions Definitions { get; }

        internal int Id { get; }
    }

    public class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionFile file;
        private readonly List<Definition> definitions = new List<Definition>();

        internal Definitions(DefinitionFile file)
        {
            this.file = file;
        }

        public Definition get_Item(string name)
        {
            return this.definitions.FirstOrDefault(definition => definition.Name == name);
        }

        /// <summary>
        /// Creates the definition in this group and writes it into the file. An empty GUID gets a
        /// new one; an empty name, or a GUID that the file holds already, is refused.
        /// </summary>
        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (string.IsNullOrEmpty(options.Name))
            {
                throw new ArgumentException("A definition needs a name.", nameof(options));
            }
            var guid = options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID;
            if (this.file.Groups.SelectMany(group => group.Definitions).Any(definition => definition.GUID == guid))
            {
                throw new ArgumentException("The file holds a definition with the GUID " + guid + " already.", nameof(options));
            }
            var created = new Definition(options.Name, options.Type, guid, options.Visible, options.UserModifiable, options.Description);
            this.Add(created);
            this.file.Save();
            return created;
        }

        public IEnumerator<Definition> GetEnumerator()
        {
            return this.definitions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal void Add(Definition definition)
        {
            this.definitions.Add(definition);
        }
    }

    /// <summary>
    /// Here Definition itself carries GUID, Visible, UserModifiable and Description; in Revit,
    /// Definition is abstract and these belong to its subclass ExternalDefinition.
    /// </summary>
    public class Definition
    {
        internal Definition(string name, ParameterType parameterType, Guid guid, bool visible, bool userModifiable, string description)
        {
            this.Name = name;
            this.ParameterType = parameterType;
            this.GUID = guid;
            this.Visible = visible;
            this.UserModifiable = userModifiable;
            this.Description = description;
        }

        public string Name { get; }

        public ParameterType ParameterType { get; }

        public Guid GUID { get; }

        public bool Visible { get; }

        public bool UserModifiable { get; }

        public string Description { get; }
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type)
        {
            this.Name = name;
            this.Type = type;
            this.UserModifiable = true;
            this.Visible = true;
        }

        public string Name { get; }

        public ParameterType Type { get; }

        public bool UserModifiable { get; set; }

        public bool Visible { get; set; }

        public string Description { get; set; }

        public Guid GUID { get; set; }
    }
}
