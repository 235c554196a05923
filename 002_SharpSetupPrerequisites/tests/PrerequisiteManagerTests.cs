/*
 * Tests that PrerequisiteManager finds the .sspf files in the current folder, filters them through
 * Query answers and initialization, sorts them, and downloads and installs them in order. The
 * .sspf files name RecordingPrerequisite from this test assembly, which appends each Download and
 * Install call to a shared static list. A second test checks the failures of
 * PrerequisiteHelper.InstantiateFromFile for a missing assembly, a missing class and bad object
 * XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SharpSetup.Base;
using SharpSetup.Prerequisites.Base;
using Xunit;

namespace SharpSetup.Prerequisites.Tests
{
  [PrerequisiteId("recording")]
  [XmlRoot("prerequisiteObject", Namespace = "http://sharpsetup.eu/schemas/prerequisite/2011")]
  public class RecordingPrerequisite : IPrerequisite
  {
    /// <summary>
    /// Static and not cleared here, so the asserted sequence is every call recorded in the process.
    /// </summary>
    public static readonly List<string> Calls = new List<string>();

    public string Id { get; set; }
    public int SortOrder { get; set; }
    public string NameToInstall { get; set; }
    public bool Usable { get; set; }

    /// <summary>
    /// XmlIgnore keeps the status out of the sspf XML; only Initialize sets it, copying Usable.
    /// </summary>
    [XmlIgnore]
    public bool InitializationStatus { get; private set; }

    public void Initialize(PrerequisiteConfiguration configuration)
    {
      // The test expects a prerequisite whose status is false, such as "unusable", to be left out
      // of the list.
      InitializationStatus = Usable;
    }

    public void Download()
    {
      Calls.Add("Download " + Id);
    }

    public void Install()
    {
      Calls.Add("Install " + Id);
    }
  }

  public class PrerequisiteManagerTests : IDisposable
  {
    /// <summary>
    /// Written into each sspf as the assembly path so the loader can find RecordingPrerequisite.
    /// </summary>
    static readonly string assembly = typeof(RecordingPrerequisite).Assembly.Location;
    readonly TestFolder folder = new TestFolder();

    void WriteRecording(string id, int sortOrder, bool usable = true)
    {
      // Element names match the public properties, and Usable is written as lowercase true or
      // false, the form XmlSerializer reads for a bool.
      folder.WriteSspf(id, assembly, typeof(RecordingPrerequisite).FullName,
        "<Id>" + id + "</Id><SortOrder>" + sortOrder + "</SortOrder><NameToInstall>Name of " + id +
        "</NameToInstall><Usable>" + (usable ? "true" : "false") + "</Usable>");
    }

    public void Dispose()
    {
      folder.Dispose();
    }

    [Fact]
    public void FindsSortsDownloadsAndInstallsThePrerequisitesOfTheCurrentFolder()
    {
      WriteRecording("b", 2);
      WriteRecording("z", 1);
      WriteRecording("a", 2);
      WriteRecording("unwanted", 0);
      WriteRecording("unusable", 0, false);
      WriteRecording("nodownload", 3);
      List<string> descriptions = new List<string>();
      PrerequisiteManager manager = PrerequisiteManager.Instance;
      manager.Query += (sender, e) =>
      {
        Assert.Equal("recording", e.PrerequisiteClass);
        // Answers true to every query except Instantiate for "unwanted" and Download for
        // "nodownload".
        e.Answer = !(e.PrerequisiteId == "unwanted" && (StandardQueries)e.Question == StandardQueries.Instantiate
          || e.PrerequisiteId == "nodownload" && (StandardQueries)e.Question == StandardQueries.Download);
      };
      manager.Progress += (sender, e) => descriptions.Add(e.Description);

      // Ordered by SortOrder: z (1), then a and b (both 2) with a first although b was written
      // first, then nodownload (3); unwanted and unusable are absent.
      Assert.Equal(new[] { "z", "a", "b", "nodownload" }, manager.Prerequisites.Select(p => p.Id));

      manager.Download();
      manager.Install();
      // nodownload is installed even though its download was refused.
      Assert.Equal(new[] { "Download z", "Download a", "Download b", "Install z", "Install a", "Install b", "Install nodownload" },
        RecordingPrerequisite.Calls);
      Assert.Contains("Downloading Name of z...", descriptions);
      Assert.Contains("Installing Name of nodownload...", descriptions);
    }

    [Fact]
    public void AnSspfNamingAMissingAssemblyOrClassFails()
    {
      string missing = folder.WriteSspf("missing", "NoSuchLibrary", "X.Y", "");
      FileNotFoundException notFound = Assert.Throws<FileNotFoundException>(
        () => PrerequisiteHelper.InstantiateFromFile(missing, PrerequisiteRunMode.Install, new RuntimeContext()));
      // The message is expected to carry the assembly name with ".dll" appended.
      Assert.Contains("NoSuchLibrary.dll", notFound.Message);

      string noClass = folder.WriteSspf("noclass", assembly, "X.NotExported", "");
      Assert.Throws<MsiException>(() => PrerequisiteHelper.InstantiateFromFile(noClass, PrerequisiteRunMode.Install, new RuntimeContext()));

      // "x" is not a valid SortOrder number, so deserialization fails and the MsiException message
      // is expected to contain the sspf path.
      string badObject = folder.WriteSspf("badobject", assembly, typeof(RecordingPrerequisite).FullName, "<SortOrder>x</SortOrder>");
      MsiException bad = Assert.Throws<MsiException>(
        () => PrerequisiteHelper.InstantiateFromFile(badObject, PrerequisiteRunMode.Install, new RuntimeContext()));
      Assert.Contains(badObject, bad.Message);
    }
  }
}
