using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SharpSetup.Properties;
using System.Reflection;

namespace SharpSetup.Prerequisites.Base
{
  /// <summary>
  /// This class is being used by our native boostrapper to communicate with the managed
  /// prerequisite handler.
  /// </summary>
  public class PrerequisiteManager
  {
    #region Constructor
    PrerequisiteManager()
    {
    }

    /// <summary>
    /// Created eagerly when the type is initialized. All callers share this one instance.
    /// </summary>
    static PrerequisiteManager instance = new PrerequisiteManager();

    /// <summary>
    /// Gets the instance of the singleton <see cref="SharpSetup.Prerequisites.Base.PrerequisiteManager"/>.
    /// </summary>
    /// <value>The singleton instance of <see cref="SharpSetup.Prerequisites.Base.PrerequisiteManager"/></value>
    public static PrerequisiteManager Instance
    {
      get { return instance; }
    }
    #endregion Constructor

    #region Prerequisite initiailization

    /// <summary>
    /// Indicates that the class has been already initialized
    /// </summary>
    bool initialized = false;

    /// <summary>
    /// The currently executed prerequisite
    /// </summary>
    IPrerequisite currentPrerequisite;
    /// <summary>
    /// The status message of the running step (installing or downloading)
    /// </summary>
    string currentMessage;

    /// <summary>
    /// The ordered prerequisites
    /// </summary>
    Collection<IPrerequisite> prerequisites = new Collection<IPrerequisite>();

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void Initialize()
    {
      // The scan runs once. .sspf files added later are not picked up.
      if (initialized) return;

      string currentPath = System.IO.Directory.GetCurrentDirectory();
      List<IPrerequisite> prerequisites = new List<IPrerequisite>();

      foreach (string file in System.IO.Directory.GetFiles(currentPath))
      {
        // Only ".sspf" files are considered, with the extension matched case-insensitively.
        if (!file.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".sspf")) continue;

        // Every file is instantiated in Install mode with its own fresh RuntimeContext.
        IPrerequisite p = PrerequisiteHelper.InstantiateFromFile(file, PrerequisiteRunMode.Install, new RuntimeContext());
        // Only an explicit false from the host excludes a prerequisite. A null answer (no Query
        // handler, or no answer given) keeps it. A null p means Initialize failed, and that
        // prerequisite is skipped.
        bool? insta = p == null ? null : ExecuteQuery(p, StandardQueries.Instantiate) as bool?;
        if (insta != false && p != null)
        {
          prerequisites.Add(p);
        }
      }
      // Sorted in a temporary List because Collection has no Sort. The copy keeps the final order.
      prerequisites.Sort(new PrerequisiteComparer());
      foreach (IPrerequisite p in prerequisites)
      {
        this.prerequisites.Add(p);
      }

      initialized = true;
    }

    /// <summary>
    /// Gets the list of detected prerequisites
    /// </summary>
    public Collection<IPrerequisite> Prerequisites
    {
      get
      {
        Initialize();
        return prerequisites;
      }
    }

    #endregion Prerequisite initiailization

    #region Install
    /// <summary>
    /// Installs the detected prerequisites
    /// </summary>
    public void Install()
    {
      foreach (IPrerequisite p in PrerequisiteManager.Instance.Prerequisites)
      {
        // As with Instantiate, only an explicit false skips the step.
        bool? install = ExecuteQuery(p, StandardQueries.Install) as bool?;
        if (install != false)
        {
          try
          {
            // Must be set before reporting, because the message is formatted with
            // currentPrerequisite.NameToInstall. The finally block clears it so late progress
            // reports post no stale status text.
            currentPrerequisite = p;
            currentMessage = Resources.PrerequisiteManager_Installing;
            ReportProgressGenericMessage(p, currentMessage);
            p.Install();
            // The empty message clears the status after success. It is not sent when Install
            // throws.
            ReportProgressGenericMessage(p, string.Empty);
          }
          finally
          {
            currentPrerequisite = null;
          }
        }
      }
    }
    #endregion Install

    #region Download
    /// <summary>
    /// Downloads the detected prerequisites
    /// </summary>
    public void Download()
    {
      foreach (IPrerequisite p in PrerequisiteManager.Instance.Prerequisites)
      {
        bool? download = ExecuteQuery(p, StandardQueries.Download) as bool?;
        if (download != false)
        {
          try
          {
            currentPrerequisite = p;
            currentMessage = Resources.PrerequisiteManager_Downloading;
            ReportProgressGenericMessage(p, currentMessage);
            p.Download();
            ReportProgressGenericMessage(p, string.Empty);
          }
          finally
          {
            currentPrerequisite = null;
          }
        }
      }
    }
    #endregion Download

    #region Progress
    /// <summary>
    /// This event fires every time the status of the download/install has changed
    /// </summary>
    public event EventHandler<PrerequisiteProgressEventArgs> Progress;

    private void ReportProgressGenericMessage(object sender, string message)
    {
      // With subscribers present, this requires currentPrerequisite to be non-null.
      if (Progress == null) return;
      PrerequisiteProgressEventArgs e = new PrerequisiteProgressEventArgs();
      e.Filename = null;
      // message is a format string whose {0} receives NameToInstall.
      e.Description = string.Format(System.Globalization.CultureInfo.CurrentCulture,
        message, currentPrerequisite.NameToInstall);
      Progress(sender, e);
    }

    /// <summary>
    /// Internally used to report progress changes
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="fileId">The file id.</param>
    /// <param name="ppm">The progress in parts-per-one million.</param>
    public void ReportProgress(object sender, string fileId, int ppm)
    {
      if (Progress == null) return;
      PrerequisiteProgressEventArgs e = new PrerequisiteProgressEventArgs();
      e.Filename = fileId;
      // ppm runs from 0 to 1000000, and -1 means unknown. For example, 5 MB received of 20 MB
      // gives 250000 (25%).
      e.PartsPerMillion = ppm;
      Progress(sender, e);
      // On completion the running step's status text is posted again, replacing the per-file
      // description shown during the transfer.
      if (ppm == 1000000 && currentPrerequisite != null)
      {
        e = new PrerequisiteProgressEventArgs();
        e.Filename = null;
        e.Description = string.Format(System.Globalization.CultureInfo.CurrentCulture,
          currentMessage, currentPrerequisite.NameToInstall);
        Progress(sender, e);
      }
    }

    /// <summary>
    /// Internally used to report progress changes
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="fileId">The file id.</param>
    /// <param name="description">The progress description.</param>
    public void ReportProgress(object sender, string fileId, string description)
    {
      if (Progress == null) return;
      PrerequisiteProgressEventArgs e = new PrerequisiteProgressEventArgs();
      e.Filename = fileId;
      e.Description = description;
      Progress(sender, e);
    }

    #endregion Progress

    #region Query
    /// <summary>
    /// Query the bootstrapper host for conditions
    /// </summary>
    public event EventHandler<QueryEventArgs> Query;

    /// <summary>
    /// Executes the given query
    /// </summary>
    /// <param name="sender">The prerequisite asking.</param>
    /// <param name="question">The question.</param>
    /// <returns>the query's return value</returns>
    public object ExecuteQuery(IPrerequisite sender, object question)
    {
      if (Query == null) return null;
      QueryEventArgs e = new QueryEventArgs();
      // If several PrerequisiteIdAttributes are present, the last one wins. With none,
      // PrerequisiteClass stays unset.
      foreach (PrerequisiteIdAttribute attr in sender.GetType().GetCustomAttributes(typeof(PrerequisiteIdAttribute), false))
      {
        e.PrerequisiteClass = attr.Id;
      }
      e.PrerequisiteId = sender.Id;
      e.Question = question;
      e.Answer = null;
      // Handlers answer by setting e.Answer. With several handlers, the last assignment is
      // returned.
      Query(sender, e);
      return e.Answer;
    }
    #endregion Query

    #region Prerequisite properties
    Dictionary<string, object> properties = new Dictionary<string, object>();

    /// <summary>
    /// Sets a Prerequisite property
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="value">The value.</param>
    public void SetProperty<T>(string propertyName, T value)
    {
      if (properties.ContainsKey(propertyName))
      {
        properties[propertyName] = value;
      }
      else
      {
        properties.Add(propertyName, value);
      }
    }

    /// <summary>
    /// Gets a Prerequisite property
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    /// <param name="propertyId">The property id.</param>
    /// <returns></returns>
    public T GetProperty<T>(string propertyId)
    {
      try
      {
        // A missing key, a wrong type, or a stored null for a value type all yield default(T).
        // None of these can be told apart from a stored default value.
        return (T)properties[propertyId];
      }
      catch
      {
        return default(T);
      }
    }

    /// <summary>
    /// Gets a Prerequisite property with a default value
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <returns></returns>
    public T GetProperty<T>(string propertyName, T defaultValue)
    {
      try
      {
        // Same rules as above, except defaultValue replaces default(T).
        return (T)properties[propertyName];
      }
      catch
      {
        return defaultValue;
      }
    }
    #endregion Prerequisite properties
  }
}
