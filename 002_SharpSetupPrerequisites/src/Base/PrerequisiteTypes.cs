using System;
using System.Collections.Generic;
using System.Xml;

namespace SharpSetup.Prerequisites.Base
{
  /// <summary>
  /// The mode a prerequisite configuration runs in
  /// </summary>
  public enum PrerequisiteRunMode
  {
    None,
    Install,
    Build
  }

  /// <summary>
  /// The kind of a prerequisite's status
  /// </summary>
  public enum PrerequisiteStatusType
  {
  }

  /// <summary>
  /// The kind of a file provider
  /// </summary>
  public enum ProviderType
  {
    Get
  }

  /// <summary>
  /// The questions the manager asks its host
  /// </summary>
  public enum StandardQueries
  {
    Instantiate,
    Install,
    Download
  }

  /// <summary>
  /// What the host tells the prerequisites about the run
  /// </summary>
  public class RuntimeContext
  {
    public RuntimeContext()
    {
      SuggestedLocations = new List<SuggestedFileLocation>();
    }

    /// <summary>
    /// Locations to look in for files whose provider node names none
    /// </summary>
    public List<SuggestedFileLocation> SuggestedLocations { get; private set; }
  }

  /// <summary>
  /// A location suggested for a file of a prerequisite
  /// </summary>
  public class SuggestedFileLocation
  {
    public string ProviderName { get; set; }
    public string LogicalFilename { get; set; }
    public ProviderType ProviderType { get; set; }
    public string Location { get; set; }
  }

  /// <summary>
  /// A file of a prerequisite configuration, made from its &lt;file&gt; node
  /// </summary>
  public class PrerequisiteFile
  {
    public PrerequisiteFile(XmlNode fileNode, PrerequisiteConfiguration configuration)
    {
      Name = fileNode.Attributes["name"].Value;
      Configuration = configuration;
    }

    public string Name { get; private set; }
    public PrerequisiteConfiguration Configuration { get; private set; }
  }

  /// <summary>
  /// A file that a provider retrieved
  /// </summary>
  public class FileDescriptor
  {
    public string LocalPath { get; set; }
    public string LogicalName { get; set; }
  }

  /// <summary>
  /// Names the class of a prerequisite in the host's queries
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class PrerequisiteIdAttribute : Attribute
  {
    public PrerequisiteIdAttribute(string id)
    {
      Id = id;
    }

    public string Id { get; private set; }
  }

  /// <summary>
  /// A question from the manager to its host; the host sets Answer
  /// </summary>
  public class QueryEventArgs : EventArgs
  {
    public string PrerequisiteClass { get; set; }
    public string PrerequisiteId { get; set; }
    public object Question { get; set; }
    public object Answer { get; set; }
  }

  /// <summary>
  /// Progress of a download or install
  /// </summary>
  public class PrerequisiteProgressEventArgs : EventArgs
  {
    public string Filename { get; set; }
    public string Description { get; set; }
    public int PartsPerMillion { get; set; }
  }
}
