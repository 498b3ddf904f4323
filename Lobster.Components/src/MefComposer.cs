using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;

namespace Lobster.Components
{
    /// <summary>
    /// Used to create MEF plug-in classes.  Pipeline must be set up:
    /// 
    /// * Create a class export (class is described by AddInPipelineLibrary 
    /// 
    /// * MefComposer<IYourPipeline> ef = 
    ///         new MefComposer<IYourPipeline>("Your.Pipeline.Library.dll");
    ///         
    /// If ef.IsValid, get the class names and the class types in ef.Types, 
    /// and get the class prototypes in ef.Prototypes().
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class MefComposer<T>
    {
        /// <summary>
        /// Holds the single assembly catalog; the container is built over it.
        /// </summary>
        AggregateCatalog catalog;
        CompositionContainer _container;

        /// <summary>
        /// Filled by ComposeParts with every export of T found in the catalog.
        /// </summary>
        [ImportMany]
        IEnumerable<Lazy<T>> prototypes = null;

        /// <summary>
        /// If true, successfully created the prototypes collection.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Initialize the composer with the provided path to the plug-in library.
        /// </summary>
        /// <param name="path">path to library</param>
        public MefComposer(string path)
        {
            // Stays false if anything below throws, and Prototypes and Types then stay null.
            IsValid = false;
            try
            {
                string exePath = 
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // A relative path resolves against this assembly's folder, not the working
                // directory.
                if (false == Path.IsPathRooted(path))
                    path = Path.Combine(exePath, path);

                catalog = new AggregateCatalog();

                // LoadFile needs an absolute path, hence the combine above.
                Assembly assembly = Assembly.LoadFile(path);

                /// Add the Powershell dlls too.
                catalog.Catalogs.Add(new AssemblyCatalog(assembly));

                CreateContainer();
                IsValid = true;
            }
            catch (Exception)
            {
                IsValid = false;
            }
        }

        /// <summary>
        /// Same setup from an assembly already loaded by the caller.
        /// </summary>
        public MefComposer(Assembly source)
        {
            IsValid = false;
            try
            {
                catalog = new AggregateCatalog();
                catalog.Catalogs.Add(new AssemblyCatalog(source));

                CreateContainer();
                IsValid = true;
            }
            catch (Exception)
            {
                IsValid = false;
            }
        }

        void CreateContainer()
        {
            _container = new CompositionContainer(catalog);
            try
            {
                // A composition failure is only written to the console; the prototypes field may
                // then still be null and the loop below throws, which the constructors turn into
                // IsValid false.
                this._container.ComposeParts(this);
            }
            catch (CompositionException compositionException)
            {
                Console.WriteLine(compositionException.ToString());
            }

            Types = new List<Type>();
            Prototypes = new List<T>();

            // Touching Value creates each export now, so one instance per export serves as its
            // prototype.
            foreach (Lazy<T> lazyExport in prototypes)
            {
                Types.Add(lazyExport.Value.GetType());
                Prototypes.Add(lazyExport.Value);
            }
        }

        /// <summary>
        /// Classes that inherit from T and that are decorated with an MEF AddInAttribute.
        /// </summary>
        public IList<T> Prototypes { get; private set; }

        /// <summary>
        /// Types of the prototype classes.
        /// </summary>
        public IList<Type> Types { get; private set; }
    }
}
