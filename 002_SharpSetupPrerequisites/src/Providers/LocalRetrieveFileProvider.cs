/*
 * Finds a prerequisite's file on the local disk and returns a FileDescriptor for the first
 * candidate path that exists, or null if none does. Candidate paths come from the location
 * children of the provider node. When there are none, they come from the runtime context's
 * suggested locations for the local provider with a matching file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;

namespace SharpSetup.Prerequisites.Providers
{
  /// <summary>
  /// The provider scan registers this type under the local id, and provider nodes select it by that
  /// name.
  /// </summary>
  [ProviderId("local")]
  /// <summary>
  /// A file provider implementing file lookup the local disk
  /// </summary>
  public class LocalRetrieveFileProvider : IFileRetrieveProvider
  {
    Base.PrerequisiteFile file = null;
    XmlNode providerNode;
    List<string> locations = new List<string>();
    string logicalFileName = "";

    /// <summary>
    /// Initializes a new instance of the <see cref="LocalRetrieveFileProvider"/> class.
    /// </summary>
    /// <param name="file">The parent <see cref="SharpSetup.Prerequisites.Base.PrerequisiteFile"/>.</param>
    /// <param name="providerNode">The provider node.</param>
    public LocalRetrieveFileProvider(Base.PrerequisiteFile file, XmlNode providerNode)
    {
      XmlNamespaceManager ns = new XmlNamespaceManager(providerNode.OwnerDocument.NameTable);
      ns.AddNamespace("prereq", "http://sharpsetup.eu/schemas/prerequisite/2011");

      // Initialize the common parts
      if (providerNode.Attributes["logicalFilename"] != null)
      {
        logicalFileName = providerNode.Attributes["logicalFilename"].Value;
      }
      foreach (XmlNode locationNode in providerNode.SelectNodes("prereq:location", ns))
      {
        locations.Add(locationNode.Attributes["path"].Value);
      }

      this.file = file;
      this.providerNode = providerNode;
    }

    /// <summary>
    /// Retrieves the file.
    /// </summary>
    /// <returns>The path to the retrieved file</returns>
    public Base.FileDescriptor Get()
    {
      // The fallback adds into the same list, so later Get calls reuse what it found instead of
      // consulting the context again.
      if (locations.Count == 0)
      {
        foreach (Base.SuggestedFileLocation loc in file.Configuration.Context.SuggestedLocations)
        {
          if (loc.ProviderName == "local" && loc.LogicalFilename == file.Name && loc.ProviderType == Base.ProviderType.Get)
          {
            locations.Add(loc.Location);
          }
        }
      }

      foreach (string location in locations)
      {
        string localPath = location;
        if (location.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("%internal%"))
        {
          // Example: %INTERNAL%\redist\a.msi, with the entry assembly in C:\app, becomes
          // C:\app\redist\a.msi; the match ignores case.
          localPath = System.Text.RegularExpressions.Regex.Replace(location, "%internal%",
            Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), 
            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
        else if (!Path.IsPathRooted(location))
        {
          // Relative paths are taken from the directory of the path in
          // SHARPSETUP_ORIGINAL_LOCATION, not from the current directory; rooted paths are used
          // unchanged.
          localPath = Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("SHARPSETUP_ORIGINAL_LOCATION")), location);
        }
        if (File.Exists(localPath) && !string.IsNullOrEmpty(localPath))
        {
          // LogicalName is the logicalFilename attribute, or empty when the node has none.
          return new Base.FileDescriptor() { LocalPath = localPath, LogicalName = logicalFileName };
        }
      }

      return null;
    }
  }
}
