using System;

namespace SharpSetup.Prerequisites.Base
{
  /// <summary>
  /// A prerequisite's status as returned to the managed code
  /// </summary>
  public class PrerequisiteStatus
  {
    /// <summary>
    /// Property indicating the Prerequisite Status Type
    /// </summary>
    /// <value>The type.</value>
    public PrerequisiteStatusType Type { get; set; }
    /// <summary>
    /// Property providing additional information on the status
    /// </summary>
    /// <value>The description.</value>
    public string Description { get; set; }
  }
}
