using System;
using System.Collections.Generic;
using System.Xml;
using System.Resources;
using System.IO;
using System.Threading;

namespace SharpSetup.Prerequisites.Base
{
  /// <summary>
  /// Important information regarding a whole prerequisite configuration
  /// </summary>
  public class PrerequisiteConfiguration
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PrerequisiteConfiguration"/> class.
    /// </summary>
    public PrerequisiteConfiguration()
    {
      Files = new Dictionary<string, PrerequisiteFile>();
      RunMode = PrerequisiteRunMode.None;
      Context = new RuntimeContext();
    }

    /// <summary>
    /// Files included in the configuration
    /// </summary>
    public Dictionary<string, PrerequisiteFile> Files { get; private set; }

    /// <summary>
    /// Gets or sets the context.
    /// </summary>
    /// <value>The Context we're running in</value>
    public RuntimeContext Context { get; set; }

    /// <summary>
    /// Gets or sets the run mode.
    /// </summary>
    /// <value>The run mode.</value>
    public PrerequisiteRunMode RunMode { get; set; }

    /// <summary>
    /// Store the full XML description
    /// </summary>
    public XmlDocument Xml { get; set; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Loads the resources list from a file next to a module
    /// </summary>
    /// <param name="baseName">Name of the base.</param>
    static Dictionary<string, object> loadResources(string baseName)
    {
      Dictionary<string, object> resList = new Dictionary<string, object>();

      // Resource files are read from the current working directory, not from the assembly's
      // folder. For the culture "de-DE" this is "de-DE.resources". A missing file gives an empty
      // dictionary, so lookups just miss.
      string file = Path.Combine(Environment.CurrentDirectory, baseName + ".resources");
      if (!File.Exists(file)) return resList;
      using (ResourceReader rr = new ResourceReader(file))
      {
        System.Collections.IDictionaryEnumerator rd = rr.GetEnumerator();
        while (rd.MoveNext())
        {
          resList.Add(rd.Key as string, rd.Value);
        }
      }
      return resList;
    }

    /// <summary>
    /// Dictionaries containing resources for the loaded files
    /// </summary>
    Dictionary<string, object> specificCultureResources;
    Dictionary<string, object> neutralCultureResources;
    Dictionary<string, object> defaultResources;
    string loadedCulture;
    private void setupResources()
    {
      // Dictionaries are cached per UI culture name and reloaded only when the current thread's UI
      // culture changes.
      if (loadedCulture == Thread.CurrentThread.CurrentUICulture.Name) return;

      specificCultureResources = loadResources(Thread.CurrentThread.CurrentUICulture.Name);
      // For "de-DE" the parent culture is "de", so "de.resources" is loaded as the neutral
      // fallback.
      neutralCultureResources = loadResources(Thread.CurrentThread.CurrentUICulture.Parent.Name);
      defaultResources = loadResources("default");

      loadedCulture = Thread.CurrentThread.CurrentUICulture.Name;
    }

    /// <summary>
    /// Gets the translation.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns>translated text, null if no such translation available</returns>
    public string GetTranslation(string id)
    {
      return GetResource(id) as string;
    }

    /// <summary>
    /// Gets the resource.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns></returns>
    public object GetResource(string id)
    {
      setupResources();

      // The culture-specific entry wins over the neutral one. The "default" set is never consulted
      // here, only in GetTranslationOrDefault.
      if (specificCultureResources.ContainsKey(id))
      {
        return specificCultureResources[id];
      }
      if (neutralCultureResources.ContainsKey(id))
      {
        return neutralCultureResources[id];
      }
      return null;
    }

    /// <summary>
    /// Gets the translation or default.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns>Either the translation or default</returns>
    public string GetTranslationOrDefault(string id)
    {
      setupResources();

      if (specificCultureResources.ContainsKey(id))
      {
        // A present but non-string value returns null here instead of falling through to the next
        // dictionary.
        return specificCultureResources[id] as string;
      }
      if (neutralCultureResources.ContainsKey(id))
      {
        return neutralCultureResources[id] as string;
      }

      if (defaultResources.ContainsKey(id))
      {
        return defaultResources[id] as string;
      }

      return null;
    }
  }
}
