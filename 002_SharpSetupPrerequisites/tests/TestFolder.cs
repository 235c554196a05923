using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SharpSetup.Prerequisites.Tests
{
  /// <summary>
  /// A new temporary folder made the current one; the old one comes back on Dispose.
  /// </summary>
  sealed class TestFolder : IDisposable
  {
    readonly string previous = Environment.CurrentDirectory;

    public TestFolder()
    {
      Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sspf-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path);
      Environment.CurrentDirectory = Path;
    }

    public string Path { get; private set; }

    public string Write(string name, string text)
    {
      string file = System.IO.Path.Combine(Path, name);
      File.WriteAllText(file, text);
      return file;
    }

    /// <summary>
    /// An .sspf naming an assembly and a class, with the object's XML and the files' XML.
    /// </summary>
    public string WriteSspf(string name, string assembly, string className, string objectXml, string filesXml = "")
    {
      return Write(name + ".sspf",
        "<prerequisite xmlns='http://sharpsetup.eu/schemas/prerequisite/2011'><type><assembly>" + assembly +
        "</assembly><class>" + className + "</class></type><files>" + filesXml + "</files><prerequisiteObject>" +
        objectXml + "</prerequisiteObject></prerequisite>");
    }

    public void Dispose()
    {
      Environment.CurrentDirectory = previous;
      Directory.Delete(Path, true);
    }
  }

  /// <summary>
  /// Answers the next message box of this thread with the given result and keeps its caption.
  /// </summary>
  sealed class MessageBoxAnswer : IDisposable
  {
    readonly Timer timer = new Timer { Interval = 50 };

    public MessageBoxAnswer(DialogResult answer)
    {
      timer.Tick += (sender, e) =>
      {
        foreach (Form form in Application.OpenForms)
        {
          if (form.Modal)
          {
            Caption = form.Text;
            form.DialogResult = answer;
            return;
          }
        }
      };
      timer.Start();
    }

    public string Caption { get; private set; }

    public void Dispose()
    {
      timer.Dispose();
    }
  }
}
