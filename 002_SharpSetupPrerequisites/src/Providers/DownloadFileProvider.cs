using System;
using System.Collections.Generic;
using System.Xml;
using System.Net;
using System.IO;
using SharpSetup.Base;
using SharpSetup.Prerequisites.Base;
using SharpSetup.Properties;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace SharpSetup.Prerequisites.Providers
{
  /// <summary>
  /// "download" is the registry key for this provider and the name suggested locations must use.
  /// </summary>
  [ProviderId("download")]
  public class DownloadFileProvider : IFileRetrieveProvider
  {
    #region Fields
    PrerequisiteFile file = null;
    List<string> locations = new List<string>();
    string logicalFileName = "";
    bool cancelling = false;
    Exception exception;
    string currentFileId;
    bool downloadInProgress = false;
    #endregion Fields

    #region Constructor
    public DownloadFileProvider(PrerequisiteFile file, XmlNode providerNode)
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

      // The handler subscribes to a static event, and cancelling is never reset. After one cancel,
      // every later download on this instance throws.
      SetupHelper.CancelInstallation += new EventHandler<EventArgs>(Installer_Cancel);
    }
    #endregion Constructor

    #region CancelInstallation event handling
    /// <summary>
    /// Handles the Cancel event of an Installer object.
    /// </summary>
    void Installer_Cancel(object sender, EventArgs e)
    {
      cancelling = true;
    }
    #endregion CancelInstallation event handling

    /// <summary>
    /// Retrieves the file.
    /// </summary>
    /// <returns>The path to the retrieved file</returns>
    public FileDescriptor Get()
    {
      // Locations from the XML take precedence. Suggested locations are used only when none are
      // configured, filtered by provider name, file name and Get type.
      if (locations.Count == 0)
      {
        foreach (SuggestedFileLocation loc in file.Configuration.Context.SuggestedLocations)
        {
          if (loc.ProviderName == "download" && loc.LogicalFilename == file.Name && loc.ProviderType == ProviderType.Get)
          {
            locations.Add(loc.Location);
          }
        }
      }

      foreach (string location in locations)
      {
        // Locations are tried in order, and the first one yielding a path wins. Get returns null
        // when every location returns null.
        string localPath = RetrieveFile(file.Name, location);
        if (!string.IsNullOrEmpty(localPath))
        {
          return new FileDescriptor() { LocalPath = localPath, LogicalName = logicalFileName };
        }
      }

      return null;
    }

    #region RetrieveFile Helper
    /// <summary>
    /// Retrieves a file to the local filesystem
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="url">Absolute URI to download from.</param>
    /// <returns>The local (temporary) file. Can be null if user did cancel things.</returns>
    string RetrieveFile(string id, string url)
    {
      string file = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      file = Path.Combine(file, "SharpSetup");
      file = Path.Combine(file, "PrerequisiteCache");
      // Install mode downloads into "<Name>.tmpdir" under the current directory. Other modes use a
      // per-user cache under LocalApplicationData.
      if (this.file.Configuration.RunMode == PrerequisiteRunMode.Install)
      {
        file = Path.Combine(Environment.CurrentDirectory, this.file.Configuration.Name + ".tmpdir");
      }
      Directory.CreateDirectory(file);
      file = Path.Combine(file, id);

      // Is the file already there?
      if (File.Exists(file))
      {
        // An existing file is reused without any content check.
        return file;
      }

      // Download!
      Console.Error.Write("Downloading file " + id + "...");
      currentFileId = id;
      PrerequisiteManager.Instance.ReportProgress(this, currentFileId, 0);
      PrerequisiteManager.Instance.ReportProgress(this, currentFileId,
        string.Format(CultureInfo.CurrentCulture, Resources.DownloadFileProvider_DownloadingFile, currentFileId));

      MessageResult dialogResult = MessageResult.No;
      do
      {
        ExtendedWebClient wc = new ExtendedWebClient();
        // we need to specify the User-Agent
        wc.Headers["User-Agent"] = Environment.GetEnvironmentVariable("SHARPSETUP_HTTP_USERAGENT")
          ?? ("SharpSetup Installer/" + InternalHelper.getFileVersion().ToString(2));
        wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
        wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(wc_DownloadFileCompleted);
        downloadInProgress = true;
        exception = null;
        // The download goes to ".part" and is renamed only on success. An interrupted transfer
        // never leaves a file that the existence check above would accept.
        wc.DownloadFileAsync(new Uri(url, UriKind.Absolute), file + ".part");
        // DoEvents pumps messages so WebClient's completion and progress events can run on this
        // thread. An unknown progress value (-1) is posted every 100 ms.
        while (downloadInProgress && !cancelling)
        {
          System.Threading.Thread.Sleep(100);
          System.Windows.Forms.Application.DoEvents();
          PrerequisiteManager.Instance.ReportProgress(this, currentFileId, -1);
        }
        if (cancelling)
        {
          wc.CancelAsync();
          wc.Dispose();
          // Cancellation throws rather than returning null, so no further locations are tried.
          throw new MsiException(1602u);
        }
        wc.Dispose();

        // Success?
        if (exception == null)
        {
          break;
        }
        else
        {
          // Ask the user what to do: retry, stop or cancel
          bool canReturnNull = false;

          // Only a WebException without a server response offers the retry dialog. Other errors
          // leave dialogResult at No, so null is returned and Get moves to the next location.
          if (exception is WebException)
          {
            WebResponse webResponse = (exception as WebException).Response;
            if (webResponse == null)
            {
              canReturnNull = true;
            }
          }

          string message = string.Format(CultureInfo.CurrentCulture, Resources.DownloadFileProvider_ErrorRetryText, url, exception.Message);
          dialogResult = MessageResult.No;
          if (this.file.Configuration.RunMode == PrerequisiteRunMode.Build)
          {
            // Build mode never prompts. It rethrows the download error.
            throw exception;
          }
          if (canReturnNull)
          {
            dialogResult = MessageHelper.ShowMessage(this, message, Resources.DownloadFileProvider_ErrorRetryCaption, MessageType.YesNoCancel, MessageIcon.Question);
          }
        }
      }
      while (dialogResult == MessageResult.Yes);

      // Construct the return value
      if (exception != null)
      {
        // No returns null so the next location can be tried. Cancel aborts with an exception.
        if (dialogResult == MessageResult.No)
        {
          return null;
        }
        else
        {
          throw new MsiException(1602u);
        }
      }
      File.Move(file + ".part", file);
      Console.WriteLine("done");
      PrerequisiteManager.Instance.ReportProgress(this, currentFileId, 1000000);
      return file;
    }
    #endregion RetrieveFile Helper

    #region WebClient events
    /// <summary>
    /// Handles the DownloadFileCompleted event of the wc object.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.ComponentModel.AsyncCompletedEventArgs"/> instance containing the event data.</param>
    void wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
      // Ends the polling loop in RetrieveFile, which then reads exception. A null Error means
      // success.
      downloadInProgress = false;
      exception = e.Error;
    }

    /// <summary>
    /// Handles the DownloadProgressChanged event of the wc object.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Net.DownloadProgressChangedEventArgs"/> instance containing the event data.</param>
    void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      // Without a known length (0 or -1) the progress is reported as unknown (-1).
      PrerequisiteManager.Instance.ReportProgress(this, currentFileId, e.TotalBytesToReceive > 0 ? (int)((e.BytesReceived) * 1000000L / e.TotalBytesToReceive) : -1);
    }
    #endregion WebClient events
  }
}
