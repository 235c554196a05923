/*
 * Tests how PrerequisiteConfiguration looks up strings in .resources files in the current folder:
 * the file of the UI culture, then its neutral parent, and, only for the OrDefault lookup,
 * default.resources.
 */
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using SharpSetup.Prerequisites.Base;
using Xunit;

namespace SharpSetup.Prerequisites.Tests
{
  public class TranslationTests
  {
    static void WriteResources(string file, params string[] pairs)
    {
      using (ResourceWriter writer = new ResourceWriter(file))
      {
        // Pairs alternate key and value, so an odd count would index past the end.
        for (int i = 0; i < pairs.Length; i += 2)
        {
          writer.AddResource(pairs[i], pairs[i + 1]);
        }
      }
    }

    [Fact]
    public void TranslationsComeFromTheCultureItsParentAndTheDefault()
    {
      CultureInfo previous = Thread.CurrentThread.CurrentUICulture;
      using (TestFolder folder = new TestFolder())
      {
        // The files go into the temporary folder, which TestFolder has made current; Title is in
        // all three files, Button in two and Footer only in the default.
        WriteResources(Path.Combine(folder.Path, "de-AT.resources"), "Title", "Servus");
        WriteResources(Path.Combine(folder.Path, "de.resources"), "Title", "Hallo", "Button", "Weiter");
        WriteResources(Path.Combine(folder.Path, "default.resources"), "Title", "Hello", "Button", "Next", "Footer", "Bye");
        try
        {
          Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-AT");
          PrerequisiteConfiguration configuration = new PrerequisiteConfiguration();

          Assert.Equal("Servus", configuration.GetTranslation("Title"));
          Assert.Equal("Weiter", configuration.GetResource("Button"));
          // GetTranslation stops after de-AT and de, so Footer, which exists only in
          // default.resources, is expected to be null.
          Assert.Null(configuration.GetTranslation("Footer"));
          Assert.Equal("Weiter", configuration.GetTranslationOrDefault("Button"));
          Assert.Equal("Bye", configuration.GetTranslationOrDefault("Footer"));
          // A key found in no file gives null even with the default.
          Assert.Null(configuration.GetTranslationOrDefault("Nothing"));
        }
        finally
        {
          // Restores the culture so later tests on this thread do not run as de-AT.
          Thread.CurrentThread.CurrentUICulture = previous;
        }
      }
    }
  }
}
