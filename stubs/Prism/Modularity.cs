// Stands in for Prism 4's modularity (Microsoft.Practices.Prism.Modularity): modules listed in the App.config "modules" section.
using System.Collections.Generic;
using System.Configuration;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        /// <summary>
        /// Assembly-qualified type name, "Namespace.Type, Assembly".
        /// </summary>
        public string ModuleType { get; set; }

        /// <summary>
        /// File of the module's assembly, relative to the application folder.
        /// </summary>
        public string AssemblyFile { get; set; }
    }

    public interface IModuleCatalog
    {
        /// <summary>
        /// The modules in the order they are initialised.
        /// </summary>
        IEnumerable<ModuleInfo> Modules { get; }
    }

    /// <summary>
    /// Reads the modules in the order the configuration lists them; no "modules" section gives
    /// an empty catalog.
    /// </summary>
    public class ConfigurationModuleCatalog : IModuleCatalog
    {
        public IEnumerable<ModuleInfo> Modules
        {
            get
            {
                var modules = new List<ModuleInfo>();
                var section = ConfigurationManager.GetSection("modules") as ModulesConfigurationSection;
                if (section != null)
                {
                    foreach (ModuleConfigurationElement element in section.Modules)
                    {
                        modules.Add(new ModuleInfo { ModuleName = element.ModuleName, ModuleType = element.ModuleType, AssemblyFile = element.AssemblyFile });
                    }
                }
                return modules;
            }
        }
    }

    public class ModulesConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public ModuleConfigurationElementCollection Modules
        {
            get { return (ModuleConfigurationElementCollection)base[""]; }
        }
    }

    public class ModuleConfigurationElementCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "module"; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ModuleConfigurationElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ModuleConfigurationElement)element).ModuleName;
        }
    }

    public class ModuleConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("assemblyFile", IsRequired = true)]
        public string AssemblyFile
        {
            get { return (string)base["assemblyFile"]; }
        }

        [ConfigurationProperty("moduleType", IsRequired = true)]
        public string ModuleType
        {
            get { return (string)base["moduleType"]; }
        }

        [ConfigurationProperty("moduleName", IsRequired = true)]
        public string ModuleName
        {
            get { return (string)base["moduleName"]; }
        }
    }
}
