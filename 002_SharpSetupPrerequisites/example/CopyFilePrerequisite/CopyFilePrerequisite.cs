/*
 * Implements a sample prerequisite. Initialize keeps the configuration and reports success only if
 * it lists a file named payload. Download finds that file's provider node and fetches the file
 * through it. Install copies the fetched file into TargetFolder. The calls must happen in that
 * order, because Download indexes the payload file and Install dereferences what Download fetched.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using SharpSetup.Prerequisites.Base;

namespace Example
{
  /// <summary>
  /// The prerequisite a setup author writes: it gets the file "payload" through the provider
  /// that its .sspf names, and installs it by copying it into TargetFolder.
  /// </summary>
  [PrerequisiteId("copyFile")]
  [XmlRoot("prerequisiteObject", Namespace = "http://sharpsetup.eu/schemas/prerequisite/2011")]
  public class CopyFilePrerequisite : IPrerequisite
  {
    PrerequisiteConfiguration configuration;
    FileDescriptor payload;

    public string Id { get; set; }
    public int SortOrder { get; set; }
    public string NameToInstall { get; set; }
    public string TargetFolder { get; set; }

    /// <summary>
    /// XmlIgnore keeps XmlSerializer from mapping this status; only the settable settings belong to
    /// the XML.
    /// </summary>
    [XmlIgnore]
    public bool InitializationStatus { get; private set; }

    public void Initialize(PrerequisiteConfiguration configuration)
    {
      this.configuration = configuration;
      InitializationStatus = configuration.Files.ContainsKey("payload");
    }

    public void Download()
    {
      XmlNamespaceManager ns = new XmlNamespaceManager(configuration.Xml.NameTable);
      ns.AddNamespace("prereq", "http://sharpsetup.eu/schemas/prerequisite/2011");
      // The prefix is bound first so that the XPath can match the provider node of the payload
      // file in the schema's namespace.
      XmlNode providerNode = configuration.Xml.SelectSingleNode("//prereq:file[@name='payload']/prereq:provider", ns);
      payload = PrerequisiteHelper.InstantiateFileRetrieveProvider(configuration.Files["payload"], providerNode).Get();
      // The provider may return null, which is reported here; Install would then fail on
      // payload.LocalPath.
      Console.WriteLine("Got {0}", payload == null ? "nothing" : payload.LocalPath);
    }

    public void Install()
    {
      Directory.CreateDirectory(TargetFolder);
      // For example, a payload at cache/a.txt with TargetFolder out becomes out/a.txt, and the
      // copy overwrites any existing file there.
      string target = Path.Combine(TargetFolder, Path.GetFileName(payload.LocalPath));
      File.Copy(payload.LocalPath, target, true);
      // Reads the whole copied file back as text for the message.
      Console.WriteLine("Installed {0}: {1}", Path.GetFullPath(target), File.ReadAllText(target).Trim());
    }
  }
}
