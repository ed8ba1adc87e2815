/*
 * Tests for ParamFile, which loads an XML settings file and returns element values by name. Each
 * test writes the shared Settings XML to a uniquely named file, so repeated or parallel runs don't
 * collide. It then loads that file either through the folder-and-name constructor or through the
 * shared Instance. The tests check plain reads, typed reads with their fallbacks, path reads into
 * nested elements, and Reload.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace LanraZo.Util.Tests
{
  public class ParamFileTests
  {
    /// <summary>
    /// There is one element for each kind of read: flag and off for booleans, count for int, ratio
    /// for double, junk as unparsable text, and group/item as a nested element.
    /// </summary>
    private const string Settings = "<settings><name>demo</name><flag>yes</flag><off>no</off><count>42</count>"
      + "<ratio>2.5</ratio><junk>abc</junk><group><item>x</item></group></settings>";

    private static string WriteSettings(string folder, string xml)
    {
      // The GUID keeps each file distinct in the shared temp folder; only the bare name is
      // returned, because callers pass the folder separately.
      string file = "settings-" + Guid.NewGuid().ToString("N") + ".xml";
      File.WriteAllText(Path.Combine(folder, file), xml);
      return file;
    }

    [Fact]
    public void LoadsByFolderAndFileName()
    {
      string file = WriteSettings(Path.GetTempPath(), Settings);
      ParamFile param = new ParamFile(Path.GetTempPath(), file);
      Assert.Equal("demo", param["name"]);
    }

    [Fact]
    public void LoadsByFileNameBesideTheAssemblyFromAnotherWorkingFolder()
    {
      // The file sits beside the assembly that holds ParamFile while the working folder is moved
      // to temp, so the load succeeds only if a bare file name resolves against the assembly's
      // folder.
      string file = WriteSettings(Path.GetDirectoryName(typeof(ParamFile).Assembly.Location), Settings);
      string workingFolder = Environment.CurrentDirectory;
      try
      {
        Environment.CurrentDirectory = Path.GetTempPath();
        // Instance is process-wide, so this test loads into it; the finally block restores the
        // working folder for later tests.
        ParamFile.Instance.Load(file);
        Assert.Equal("demo", ParamFile.Instance["name"]);
      }
      finally
      {
        Environment.CurrentDirectory = workingFolder;
      }
    }

    [Fact]
    public void TypedReadsFallBackToDefaults()
    {
      ParamFile param = new ParamFile(Path.GetTempPath(), WriteSettings(Path.GetTempPath(), Settings));
      // A missing key reads as an empty string, not null.
      Assert.Equal("", param["missing"]);
      Assert.True(param.GetBool("flag", false));
      Assert.False(param.GetBool("off", true));
      Assert.True(param.GetBool("missing", true));
      Assert.Equal(42, param.GetInt("count", 0));
      // junk is not a number, so the default 7 comes back instead of an exception.
      Assert.Equal(7, param.GetInt("junk", 7));
      CultureInfo culture = Thread.CurrentThread.CurrentCulture;
      try
      {
        // de-DE uses a comma as its decimal separator, so getting 2.5 from "2.5" shows that
        // GetDouble does not parse with the thread's culture.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        Assert.Equal(2.5, param.GetDouble("ratio", 0));
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = culture;
      }
      Assert.Equal(1.5, param.GetDouble("junk", 1.5));
      Assert.Equal("x", param.GetXml("group/item").InnerText);
    }

    [Fact]
    public void ReloadPicksUpAnEditAndNeedsALoadFirst()
    {
      string file = WriteSettings(Path.GetTempPath(), Settings);
      ParamFile param = new ParamFile(Path.GetTempPath(), file);
      // The file is rewritten after it was loaded, so only Reload can expose the edited name.
      File.WriteAllText(Path.Combine(Path.GetTempPath(), file), "<settings><name>edited</name></settings>");
      param.Reload();
      Assert.Equal("edited", param["name"]);
      // A ParamFile built without arguments has no file to reload.
      Assert.Throws<InvalidOperationException>(() => new ParamFile().Reload());
    }
  }
}
