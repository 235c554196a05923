/*
 * Tests the local and download file providers by building a one-file prerequisite document,
 * instantiating the provider named in its provider node through PrerequisiteHelper, and calling
 * Get. Each test instance runs in its own temporary current folder, which is deleted in Dispose.
 * The download tests run an in-process HttpListener on a free loopback port, and they use
 * MessageBoxAnswer to answer the failure prompt. Progress events are read from the
 * PrerequisiteManager singleton, and the handler is removed in a finally block so it does not
 * outlive the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SharpSetup.Base;
using SharpSetup.Prerequisites.Base;
using SharpSetup.Prerequisites.Providers;
using Xunit;

namespace SharpSetup.Prerequisites.Tests
{
  public class FileProviderTests : IDisposable
  {
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets a fresh folder, and Dispose
    /// restores the previous current directory.
    /// </summary>
    readonly TestFolder folder = new TestFolder();

    public void Dispose()
    {
      folder.Dispose();
    }

    /// <summary>
    /// The file "data.bin" of a configuration, with one provider node.
    /// </summary>
    static PrerequisiteFile MakeFile(string providerXml, PrerequisiteRunMode mode, out XmlNode provider)
    {
      XmlDocument doc = new XmlDocument();
      // The namespace here must match the one registered for the prereq prefix below, or both
      // XPath queries find nothing.
      doc.LoadXml("<prerequisite xmlns='http://sharpsetup.eu/schemas/prerequisite/2011'><files><file name='data.bin'>" +
        providerXml + "</file></files></prerequisite>");
      XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
      ns.AddNamespace("prereq", "http://sharpsetup.eu/schemas/prerequisite/2011");
      // The Name "test" later decides the download cache folder, test.tmpdir.
      PrerequisiteConfiguration configuration = new PrerequisiteConfiguration { RunMode = mode, Name = "test", Xml = doc };
      XmlNode fileNode = doc.SelectSingleNode("//prereq:file", ns);
      // Holds null when providerXml has no provider element.
      provider = fileNode.SelectSingleNode("prereq:provider", ns);
      return new PrerequisiteFile(fileNode, configuration);
    }

    static FileDescriptor Get(string providerXml, PrerequisiteRunMode mode = PrerequisiteRunMode.Install)
    {
      XmlNode provider;
      PrerequisiteFile file = MakeFile(providerXml, mode, out provider);
      // The tests expect Get to return null when nothing is found, so callers check for null
      // before reading LocalPath.
      return PrerequisiteHelper.InstantiateFileRetrieveProvider(file, provider).Get();
    }

    static string Location(string path)
    {
      // The path goes into a single-quoted attribute unescaped, so it must not contain an
      // apostrophe or XML markup.
      return "<location path='" + path + "'/>";
    }

    [Fact]
    public void ProvidersAreFoundByTheirId()
    {
      Assert.Equal(typeof(LocalRetrieveFileProvider), PrerequisiteHelper.RetrieveFileProviders["local"]);
      Assert.Equal(typeof(DownloadFileProvider), PrerequisiteHelper.RetrieveFileProviders["download"]);
      // An id missing from the RetrieveFileProviders map, such as "ftp", makes instantiation throw
      // ArgumentException.
      Assert.Throws<ArgumentException>(() => Get("<provider name='ftp'/>"));
    }

    [Fact]
    public void LocalProviderFindsAFileByPathRelativePathOrSuggestion()
    {
      string file = folder.Write("data.bin", "data");
      Assert.Equal(file, Get("<provider name='local' logicalFilename='Data'>" + Location(file) + "</provider>").LocalPath);

      // Points the variable at a setup.exe in the test folder; the test expects the first
      // location, which is missing, to be skipped and the written data.bin to be found.
      Environment.SetEnvironmentVariable("SHARPSETUP_ORIGINAL_LOCATION", Path.Combine(folder.Path, "setup.exe"));
      try
      {
        Assert.Equal(file, Get("<provider name='local'>" + Location("missing.bin") + Location("data.bin") + "</provider>").LocalPath);
        Assert.Null(Get("<provider name='local'>" + Location("missing.bin") + "</provider>"));
      }
      finally
      {
        // Setting the variable to null removes it, so later tests do not resolve against a folder
        // that is about to be deleted.
        Environment.SetEnvironmentVariable("SHARPSETUP_ORIGINAL_LOCATION", null);
      }

      XmlNode provider;
      PrerequisiteFile suggested = MakeFile("<provider name='local'/>", PrerequisiteRunMode.Install, out provider);
      // The provider node has no location; the suggestion matches on provider name "local" and
      // logical file name "data.bin" and supplies the path.
      suggested.Configuration.Context.SuggestedLocations.Add(new SuggestedFileLocation
        { ProviderName = "local", LogicalFilename = "data.bin", ProviderType = ProviderType.Get, Location = file });
      Assert.Equal(file, PrerequisiteHelper.InstantiateFileRetrieveProvider(suggested, provider).Get().LocalPath);
    }

    /// <summary>
    /// Serves /data.bin (3000 bytes), /slow (answers only when released) and 404 for the rest.
    /// </summary>
    sealed class Server : IDisposable
    {
      readonly HttpListener listener = new HttpListener();
      public readonly ManualResetEvent Release = new ManualResetEvent(false);
      public int Requests;

      public Server()
      {
        Url = "http://127.0.0.1:" + FreePort() + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        // The thread is a background thread so it cannot keep the test process alive.
        new Thread(Serve) { IsBackground = true }.Start();
      }

      public string Url { get; private set; }

      void Serve()
      {
        try
        {
          // The loop ends when GetContext throws after Dispose closes the listener; the empty
          // catch swallows that.
          while (true)
          {
            HttpListenerContext context = listener.GetContext();
            // Incremented with Interlocked because the test thread reads the count while the
            // server thread writes it.
            Interlocked.Increment(ref Requests);
            // Each request is answered on the thread pool so that a /slow request held by Release
            // does not block accepting others.
            ThreadPool.QueueUserWorkItem(_ => Answer(context));
          }
        }
        catch (Exception)
        {
        }
      }

      void Answer(HttpListenerContext context)
      {
        try
        {
          string path = context.Request.Url.AbsolutePath;
          // Once released, /slow falls through to the 404 branch, because only /data.bin gets a
          // body.
          if (path == "/slow") Release.WaitOne();
          if (path == "/data.bin")
          {
            byte[] data = new byte[3000];
            // Setting the length lets the client know the total of 3000 bytes, which the progress
            // test relies on to reach 1000000 parts per million.
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
          }
          else
          {
            context.Response.StatusCode = 404;
          }
          context.Response.Close();
        }
        catch (Exception)
        {
        }
      }

      public void Dispose()
      {
        // Setting Release first lets any answer still waiting on /slow finish before the listener
        // closes.
        Release.Set();
        listener.Close();
      }
    }

    static int FreePort()
    {
      // Port 0 makes the OS pick a free port; the probe is stopped at once so the number is free
      // to reuse or, for the no-response test, left with nothing listening.
      TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      int port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      return port;
    }

    [Fact]
    public void DownloadProviderFetchesIntoItsCacheWithProgressAndReusesTheFile()
    {
      List<int> progress = new List<int>();
      EventHandler<PrerequisiteProgressEventArgs> onProgress = (sender, e) =>
      {
        // Keeps only this file's events without a description, so the list holds parts-per-million
        // values, expected to run from 0 to 1000000.
        if (e.Filename == "data.bin" && e.Description == null) progress.Add(e.PartsPerMillion);
      };
      PrerequisiteManager.Instance.Progress += onProgress;
      try
      {
        using (Server server = new Server())
        {
          string provider = "<provider name='download'>" + Location(server.Url + "data.bin") + "</provider>";
          FileDescriptor first = Get(provider);
          // The file lands in the configuration name plus ".tmpdir" under the current folder:
          // "test" gives test.tmpdir\data.bin.
          Assert.Equal(Path.Combine(folder.Path, "test.tmpdir", "data.bin"), first.LocalPath);
          Assert.Equal(3000, new FileInfo(first.LocalPath).Length);
          Assert.Equal(0, progress[0]);
          Assert.Equal(1000000, progress[progress.Count - 1]);

          Assert.Equal(first.LocalPath, Get(provider).LocalPath);
          // The second Get returns the same path while the server counted one request, so the
          // cached file was reused.
          Assert.Equal(1, server.Requests);
        }
      }
      finally
      {
        PrerequisiteManager.Instance.Progress -= onProgress;
      }
    }

    [Fact]
    public void DownloadProviderGivesNullOnAnHttpErrorAndThrowsInBuildMode()
    {
      using (Server server = new Server())
      {
        string provider = "<provider name='download'>" + Location(server.Url + "missing") + "</provider>";
        Assert.Null(Get(provider));
        // The same 404 that yields null in Install mode is expected to throw WebException in Build
        // mode.
        Assert.Throws<WebException>(() => Get(provider, PrerequisiteRunMode.Build));
      }
    }

    [Fact]
    public void DownloadProviderAsksWhenNoResponseCame()
    {
      // Nothing listens on the probed port, so the request fails and the provider shows its
      // "Download failed" box.
      string provider = "<provider name='download'>" + Location("http://127.0.0.1:" + FreePort() + "/data.bin") + "</provider>";
      // The WinForms timer ticks on this thread while the modal box pumps messages, so it can
      // answer the box; No makes Get return null.
      using (MessageBoxAnswer stop = new MessageBoxAnswer(DialogResult.No))
      {
        Assert.Null(Get(provider));
        Assert.Equal("Download failed", stop.Caption);
      }
      using (new MessageBoxAnswer(DialogResult.Cancel))
      {
        // Cancel is expected to abort with an MsiException whose HResult is 1602, the same code as
        // a host cancel.
        Assert.Equal(1602, Assert.Throws<MsiException>(() => Get(provider)).HResult);
      }
    }

    [Fact]
    public void DownloadProviderStopsWhenTheHostCancels()
    {
      using (Server server = new Server())
      {
        new Thread(() =>
        {
          Thread.Sleep(500);
          // Raises the cancel after 500 ms while the download waits on /slow; disposing the server
          // afterwards releases the held answer.
          SetupHelper.OnCancelInstallation(this);
        }).Start();
        string provider = "<provider name='download'>" + Location(server.Url + "slow") + "</provider>";
        Assert.Equal(1602, Assert.Throws<MsiException>(() => Get(provider)).HResult);
      }
    }
  }
}
