using System;

namespace SharpSetup.Prerequisites.Base
{
  /// <summary>
  /// A prerequisite that the bootstrapper can download and install
  /// </summary>
  public interface IPrerequisite
  {
    /// <summary>
    /// The prerequisite's id, the second sort key
    /// </summary>
    string Id { get; }

    /// <summary>
    /// The first sort key
    /// </summary>
    int SortOrder { get; }

    /// <summary>
    /// The name shown while it is downloaded and installed
    /// </summary>
    string NameToInstall { get; }

    /// <summary>
    /// False when Initialize found that the prerequisite can't be used
    /// </summary>
    bool InitializationStatus { get; }

    /// <summary>
    /// Initializes the prerequisite with its configuration
    /// </summary>
    void Initialize(PrerequisiteConfiguration configuration);

    /// <summary>
    /// Downloads what the prerequisite needs
    /// </summary>
    void Download();

    /// <summary>
    /// Installs the prerequisite
    /// </summary>
    void Install();
  }
}
