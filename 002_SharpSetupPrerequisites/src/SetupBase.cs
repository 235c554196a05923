using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace SharpSetup.Base
{
  /// <summary>
  /// An installer error, with the installer's error code where there is one (1602: the user cancelled)
  /// </summary>
  [Serializable]
  public class MsiException : Exception
  {
    public MsiException(string message) : base(message)
    {
    }

    public MsiException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// An installer error code; it is kept in HResult.
    /// </summary>
    public MsiException(uint errorCode)
      : base(string.Format(CultureInfo.InvariantCulture, "Installer error {0}", errorCode))
    {
      HResult = (int)errorCode;
    }
  }

  /// <summary>
  /// Setup-wide events
  /// </summary>
  public static class SetupHelper
  {
    /// <summary>
    /// Raised when the installation is cancelled
    /// </summary>
    public static event EventHandler<EventArgs> CancelInstallation;

    /// <summary>
    /// Cancels the installation: raises CancelInstallation
    /// </summary>
    public static void OnCancelInstallation(object sender)
    {
      EventHandler<EventArgs> handler = CancelInstallation;
      if (handler != null)
      {
        handler(sender, EventArgs.Empty);
      }
    }
  }

  public enum MessageType
  {
    YesNoCancel = MessageBoxButtons.YesNoCancel
  }

  public enum MessageIcon
  {
    Question = MessageBoxIcon.Question
  }

  public enum MessageResult
  {
    Yes = DialogResult.Yes,
    No = DialogResult.No,
    Cancel = DialogResult.Cancel
  }

  /// <summary>
  /// Asks the user
  /// </summary>
  public static class MessageHelper
  {
    public static MessageResult ShowMessage(object sender, string text, string caption, MessageType type, MessageIcon icon)
    {
      return (MessageResult)MessageBox.Show(text, caption, (MessageBoxButtons)type, (MessageBoxIcon)icon);
    }
  }

  static class InternalHelper
  {
    /// <summary>
    /// The library's file version
    /// </summary>
    public static Version getFileVersion()
    {
      return new Version(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
    }
  }
}
