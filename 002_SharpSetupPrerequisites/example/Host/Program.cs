using System;
using SharpSetup.Prerequisites.Base;

namespace Example
{
  /// <summary>
  /// The bootstrapper's part: finds the prerequisites (*.sspf) in its own folder, answers their
  /// queries, then downloads and installs them, printing what it is told.
  /// </summary>
  static class Program
  {
    static void Main()
    {
      Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
      PrerequisiteManager manager = PrerequisiteManager.Instance;
      manager.Progress += (sender, e) =>
      {
        if (!string.IsNullOrEmpty(e.Description)) Console.WriteLine(e.Description);
        else if (e.Filename != null) Console.WriteLine("{0}: {1} ppm", e.Filename, e.PartsPerMillion);
      };
      manager.Query += (sender, e) =>
      {
        e.Answer = true;
        Console.WriteLine("Query {0} ({1}): {2}? {3}", e.PrerequisiteId, e.PrerequisiteClass, e.Question, e.Answer);
      };
      foreach (IPrerequisite p in manager.Prerequisites)
      {
        Console.WriteLine("Found {0}: {1}", p.Id, p.NameToInstall);
      }
      manager.Download();
      manager.Install();
    }
  }
}
