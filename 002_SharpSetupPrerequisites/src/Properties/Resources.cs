namespace SharpSetup.Properties
{
  /// <summary>
  /// The texts the library shows; {0}, {1} are the format arguments of their callers.
  /// </summary>
  static class Resources
  {
    /// <summary>{0}: the prerequisite's name</summary>
    public static string PrerequisiteManager_Installing { get { return "Installing {0}..."; } }
    /// <summary>{0}: the prerequisite's name</summary>
    public static string PrerequisiteManager_Downloading { get { return "Downloading {0}..."; } }
    /// <summary>{0}: the file's name</summary>
    public static string DownloadFileProvider_DownloadingFile { get { return "Downloading file {0}..."; } }
    /// <summary>{0}: the URL, {1}: the error</summary>
    public static string DownloadFileProvider_ErrorRetryText
    {
      get { return "{0} could not be downloaded: {1}\n\nYes retries, No goes on without the file, Cancel stops the installation."; }
    }
    public static string DownloadFileProvider_ErrorRetryCaption { get { return "Download failed"; } }
  }

  static class PrivateResources
  {
    /// <summary>{0}: the library's path</summary>
    public static string CannotInstantiateCannotFindLibrary { get { return "Cannot find the prerequisite library {0}."; } }
    /// <summary>{0}: the .sspf file</summary>
    public static string CannotInstantiatePrerequisiteObjectFromFile { get { return "Cannot make the prerequisite object of {0}."; } }
    public static string CannotInstantiatePrerequisiteObject { get { return "Cannot make the prerequisite object: its library does not export the class."; } }
  }
}
