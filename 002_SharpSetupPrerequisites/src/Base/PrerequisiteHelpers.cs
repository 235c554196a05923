/*
 * Turns a prerequisite description file into a live prerequisite object, and finds the file
 * provider types that its files use. InstantiateFromFile reads the XML and locates the
 * implementing assembly. It then builds a PrerequisiteConfiguration with one PrerequisiteFile per
 * file node, and deserializes and initializes an object of the named class. The provider tables
 * are filled together on first use, by scanning this assembly and the DLLs in several directories
 * for types that carry ProviderIdAttribute; the two Instantiate...Provider methods then build a
 * provider by its name. PrerequisiteComparer sets the order in which detected prerequisites are
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using SharpSetup.Prerequisites.Providers;
using Microsoft.Win32;
using SharpSetup.Base;
using SharpSetup.Properties;

namespace SharpSetup.Prerequisites.Base
{
  /// <summary>
  /// Utility class containing prerequisite helper functions
  /// </summary>
  public sealed class PrerequisiteHelper
  {
    /// <summary>
    /// Prevents a default instance of the PrerequisiteHelper class from being created.
    /// </summary>
    private PrerequisiteHelper()
    {
    }

    /// <summary>
    /// Instantiates from from file.
    /// </summary>
    /// <param name="sspfLocation">The SSPF location.</param>
    /// <param name="mode">The run mode.</param>
    /// <param name="rc">The execution <see cref="SharpSetup.Prerequisites.Base.RuntimeContext"/>.</param>
    /// <returns>An instance of <see cref="SharpSetup.Prerequisites.Base.IPrerequisite"/></returns>
    public static IPrerequisite InstantiateFromFile(string sspfLocation, PrerequisiteRunMode mode, RuntimeContext rc)
    {
      IPrerequisite pr = null;
      XmlDocument doc = new XmlDocument();
      // With no resolver, loading does not fetch external DTDs or entities that the description
      // file references.
      doc.XmlResolver = null;
      doc.Load(sspfLocation);
      XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
      // Every XPath query below uses this prefix, so elements outside this namespace are not
      // found.
      ns.AddNamespace("prereq", "http://sharpsetup.eu/schemas/prerequisite/2011");

      // The name is searched for only when it lacks a .dll ending, checked case-insensitively; a
      // name that already ends in .dll goes to Assembly.LoadFrom as given, with no existence check
      // here.
      string assemblyLocation = doc.SelectSingleNode("/prereq:prerequisite/prereq:type/prereq:assembly", ns).InnerText;
      if (!assemblyLocation.ToLower(CultureInfo.InvariantCulture).EndsWith(".dll"))
      {
        // Simple library name? Same dir?
        assemblyLocation += ".dll";
        // Example: a value of Foo becomes Foo.dll, and if Foo.dll exists in the current directory
        // that full path is used; otherwise the directory from the registry is tried.
        if (File.Exists(Path.Combine(Environment.CurrentDirectory, assemblyLocation)))
        {
          assemblyLocation = Path.Combine(Environment.CurrentDirectory, assemblyLocation);
        } else
        {
          // Check the SharpSetup special locations
          string path = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\SharpSetup\\SpecialDirectories", "Prerequisites", "") as string;
          // GetValue yields null when the key is absent and the empty default when only the value
          // is absent; in both cases Combine leaves the bare file name, which resolves against the
          // current directory.
          assemblyLocation = Path.Combine(path ?? string.Empty, assemblyLocation);
        }
        // Fails only when the search ends without an existing file, and reports the last path
        // tried.
        if (!File.Exists(assemblyLocation))
        {
          // Give up
          throw new System.IO.FileNotFoundException(string.Format(
            CultureInfo.CurrentCulture, PrivateResources.CannotInstantiateCannotFindLibrary, assemblyLocation), assemblyLocation);
        }
      }
      // The configuration is built before the file nodes are read, because each PrerequisiteFile
      // is handed this object.
      PrerequisiteConfiguration pc = new PrerequisiteConfiguration();
      pc.Context = rc;
      pc.RunMode = mode;
      pc.Xml = doc;
      // Example: C:\media\dotnet.sspf gives the name dotnet, which DownloadFileProvider uses for
      // its dotnet.tmpdir folder in install mode.
      pc.Name = Path.GetFileNameWithoutExtension(sspfLocation);
      foreach (XmlNode fileNode in doc.SelectNodes("/prereq:prerequisite/prereq:files/prereq:file", ns))
      {
        // Keys come from each file node's name attribute, so a repeated name makes Dictionary.Add
        // throw.
        pc.Files.Add(fileNode.Attributes["name"].Value, new PrerequisiteFile(fileNode, pc));
      }

      string classname = doc.SelectSingleNode("/prereq:prerequisite/prereq:type/prereq:class", ns).InnerText;
      Assembly asm = Assembly.LoadFrom(assemblyLocation);
      // Only exported types are checked, compared by full name. If none matches, pr stays null and
      // the check after the loop throws.
      foreach (Type t in asm.GetExportedTypes())
      {
        if (t.FullName == classname)
        {
          try
          {
            // The prerequisiteObject element becomes an instance of the matched class. The parser
            // context lends the document's name table and namespace manager, so the prereq prefix
            // resolves inside the fragment.
            XmlNode objectNode = doc.SelectSingleNode("/prereq:prerequisite/prereq:prerequisiteObject", ns);
            XmlSerializer xs = new XmlSerializer(t);
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            xsn.Add(string.Empty, ns.LookupNamespace("prereq"));
            XmlReader xr = new XmlTextReader(objectNode.OuterXml, XmlNodeType.Element,
                                              new XmlParserContext(doc.NameTable, ns, null, XmlSpace.Preserve));
            pr = (IPrerequisite)xs.Deserialize(xr);
            pr.Initialize(pc);
            if (pr.InitializationStatus == false)
            {
              // A failed initialization yields null rather than an exception; PrerequisiteManager
              // skips null results.
              return null;
            }
          }
          catch (Exception ex)
          {
            // Any failure in deserializing, casting or initializing is wrapped in an exception
            // that names the description file.
            throw new MsiException(string.Format(
              CultureInfo.CurrentCulture, PrivateResources.CannotInstantiatePrerequisiteObjectFromFile, sspfLocation), ex);
          }
          break;
        }
      }
      if (pr == null)
      {
        throw new MsiException(string.Format(
          CultureInfo.CurrentCulture, PrivateResources.CannotInstantiatePrerequisiteObject));
      }

      return pr;
    }

    #region File provider helpers

    /// <summary>
    /// Both tables map a ProviderIdAttribute id to a type, and stay null until setupFileProviders
    /// fills them together.
    /// </summary>
    static IDictionary<string, Type> retrieveFileProviders;
    static IDictionary<string, Type> storeFileProviders;

    /// <summary>
    /// Gets the available retrieve file providers.
    /// </summary>
    /// <value>The retrieve file providers.</value>
    public static IDictionary<string, Type> RetrieveFileProviders
    {
      get
      {
        // Either getter builds both tables on first access; later calls return the same
        // dictionaries.
        if (retrieveFileProviders == null)
        {
          setupFileProviders();
        }
        return retrieveFileProviders;
      }
    }

    /// <summary>
    /// Gets the available store file providers.
    /// </summary>
    /// <value>The store file providers.</value>
    public static IDictionary<string, Type> StoreFileProviders
    {
      get
      {
        if (storeFileProviders == null)
        {
          setupFileProviders();
        }
        return storeFileProviders;
      }
    }

    /// <summary>
    /// Scans the file system for file providers
    /// </summary>
    private static void setupFileProviders()
    {
      // New dictionaries replace any earlier ones, so each call rebuilds both tables from scratch.
      retrieveFileProviders = new Dictionary<string, Type>();
      storeFileProviders = new Dictionary<string, Type>();

      // Find the special directory where we will store our providers
      List<string> potentialLocations = new List<string>();
      // When the registry value is missing, the current directory is used instead, so that
      // directory appears twice in the list.
      potentialLocations.Add(Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\SharpSetup\\SpecialDirectories", "Prerequisites", null) as string ?? Environment.CurrentDirectory);
      potentialLocations.Add(Environment.CurrentDirectory);
      potentialLocations.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

      // Also, inspect all loaded assemblies!
      List<Assembly> assemblies = new List<Assembly>();
      // This assembly is added first, so its providers win any id clash with types found in the
      // scanned DLLs.
      assemblies.Add(Assembly.GetExecutingAssembly());

      // Collect the assemblies
      foreach (string loc in potentialLocations)
      {
        foreach (string file in Directory.GetFiles(loc))
        {
          // Only .dll files are considered. This assembly's own file is skipped by name,
          // case-insensitively, because it was already added above.
          if (Path.GetExtension(file) != ".dll") continue;
          if (Path.GetFileName(file).ToLower(CultureInfo.InvariantCulture) == Path.GetFileName(Assembly.GetExecutingAssembly().Location).ToLower(CultureInfo.InvariantCulture)) continue;
          // A DLL that is not a loadable .NET assembly throws BadImageFormatException and is
          // skipped; other load errors propagate.
          try
          {
            assemblies.Add(Assembly.LoadFrom(file));
          }
          catch (BadImageFormatException) { }
        }
      }

      // Iterate over all assemblies and exported types to locate providers
      foreach (Assembly asm in assemblies)
      {
        foreach (Type t in asm.GetExportedTypes())
        {
          bool retrieveProvider = false;
          bool storeProvider = false;

          // Interfaces are matched by full name rather than by Type identity, so an implementation
          // built against another loaded copy of the interface still counts.
          foreach (Type iface in t.GetInterfaces())
          {
            if (iface.FullName == typeof(IFileRetrieveProvider).FullName)
            {
              retrieveProvider = true;
            }
            if (iface.FullName == typeof(IFileStoreProvider).FullName)
            {
              storeProvider = true;
            }
          }

          // Implementing an interface is not enough; the type also needs the attribute. For each
          // id, the first type seen in assembly order is kept. A type implementing both interfaces
          // lands in both tables under the same id.
          foreach (ProviderIdAttribute providerIdAttribute in t.GetCustomAttributes(typeof(ProviderIdAttribute), false))
          {
            if (!retrieveFileProviders.ContainsKey(providerIdAttribute.Id))
            {
              if (retrieveProvider)
              {
                retrieveFileProviders.Add(providerIdAttribute.Id, t);
              }
            }
            if (!storeFileProviders.ContainsKey(providerIdAttribute.Id))
            {
              if (storeProvider)
              {
                storeFileProviders.Add(providerIdAttribute.Id, t);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Instantiates a file provider from the provider XML node.
    /// </summary>
    /// <param name="file">The <see cref="SharpSetup.Prerequisites.Base.PrerequisiteFile"/>.</param>
    /// <param name="providerNode">The provider node.</param>
    /// <param name="store">Indicating whether a store provider should be consulted</param>
    /// <returns>an instance of the file provider</returns>
    private static object InstantiateFileProvider(PrerequisiteFile file, XmlNode providerNode, bool store)
    {
      // Builds both tables if either is still unset, as the getters do.
      if (storeFileProviders == null || retrieveFileProviders == null)
      {
        setupFileProviders();
      }

      // Example: a provider node named download with store false looks in the retrieve table,
      // where DownloadFileProvider is filed under its ProviderId of download.
      IDictionary<string, Type> providersToUse = store ? storeFileProviders : retrieveFileProviders;
      string provider = providerNode.Attributes["name"].Value;
      if (!providersToUse.ContainsKey(provider))
      {
        throw new ArgumentException("Could not find implementation of file provider named '" +
          providerNode.Attributes["name"].Value + "'");
      }
      // A provider type must offer a public constructor that takes a PrerequisiteFile and the
      // configuring XmlNode, which is passed on unchanged.
      ConstructorInfo ci = providersToUse[provider].GetConstructor(new Type[] { typeof(PrerequisiteFile), typeof(XmlNode) });
      return ci.Invoke(new object[] { file, providerNode });
    }

    /// <summary>
    /// Instantiates a store file provider.
    /// </summary>
    /// <param name="file">The <see cref="SharpSetup.Prerequisites.Base.PrerequisiteFile"/>.</param>
    /// <param name="providerNode">The provider node.</param>
    /// <returns>An instance of <see cref="SharpSetup.Prerequisites.Providers.IFileStoreProvider"/></returns>
    public static IFileStoreProvider InstantiateFileStoreProvider(PrerequisiteFile file, XmlNode providerNode)
    {
      return (IFileStoreProvider)InstantiateFileProvider(file, providerNode, true);
    }

    /// <summary>
    /// Instantiates a retrieve file provider.
    /// </summary>
    /// <param name="file">The <see cref="SharpSetup.Prerequisites.Base.PrerequisiteFile"/>.</param>
    /// <param name="providerNode">The provider node.</param>
    /// <returns>An instance of <see cref="SharpSetup.Prerequisites.Providers.IFileRetrieveProvider"/></returns>
    public static IFileRetrieveProvider InstantiateFileRetrieveProvider(PrerequisiteFile file, XmlNode providerNode)
    {
      return (IFileRetrieveProvider)InstantiateFileProvider(file, providerNode, false);
    }
    #endregion File provider helpers
  }

  /// <summary>
  /// Orders prerequisites by ascending SortOrder and breaks ties by Id; PrerequisiteManager uses it
  /// to sort the detected list.
  /// </summary>
  class PrerequisiteComparer : IComparer<IPrerequisite>
  {

    #region IComparer<IPrerequisite> Members

    public int Compare(IPrerequisite x, IPrerequisite y)
    {
      if (x.SortOrder == y.SortOrder)
      {
        return string.Compare(x.Id, y.Id);
      }
      // Example: a SortOrder of 1 against 3 gives -2, so x sorts first.
      return x.SortOrder - y.SortOrder;
    }

    #endregion
  }
}
