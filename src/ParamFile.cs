using System;
using System.Xml;
using System.Reflection;

namespace LanraZo.Util
{
  /// <summary>
  /// This class loads an XML file of name/value pairs.  It provides type-safe methods for converting 
  /// the string values to numbers and booleans.
  /// </summary>
  public class ParamFile
  {
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static ParamFile Instance
    {
      get
      {
        return SingletonCreator.instance;
      }
    }

    protected string PathName = null;
    protected XmlDocument XmlDoc;

    // Constructor
    public ParamFile()
    {
      this.XmlDoc = null;
    }

    public ParamFile(string basePath, string file)
    {
      this.Load(basePath, file);
    }

    public ParamFile(string file)
    {
      this.Load(file);
    }

    public void Load(string basePath, string file)
    {
      this.XmlDoc = new XmlDocument();
      // Without a resolver, loading never fetches external DTDs or entities named in the settings
      // file.
      this.XmlDoc.XmlResolver = null;
      this.PathName = basePath + file;
      this.XmlDoc.Load(PathName);
    }

    /// <summary>
    /// Loads the specified settings file.  If it can't be loaded from the same directory as the executable, it will attempt
    /// to load the file from C:\Settings.  This allows web server settings to be saved outside the web directory to avoid
    /// transferring passwords to files in web directory.
    /// </summary>
    public void Load(string file)
    {
      this.XmlDoc = new XmlDocument();
      this.XmlDoc.XmlResolver = null;
      Module[] modules = Assembly.GetExecutingAssembly().GetModules();
      string paramFileBasePath = modules[0].FullyQualifiedName;
      // Keep everything up to and including the last separator, so a module path ending in
      // "bin/App.dll" becomes "bin/" and the file name can be appended directly.
      paramFileBasePath = paramFileBasePath.Substring(0, paramFileBasePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
      this.PathName = paramFileBasePath + file;
      // Any failure here, including a malformed file, falls through to the second location; a
      // failure there propagates to the caller.
      try
      {
        this.XmlDoc.Load(PathName);
      }
      catch 
      {
        //If we didn't find the file, try the settings directory
        this.PathName = @"C:\Settings\" + file;
        this.XmlDoc.Load(PathName);
      }
    }

    public void Reload()
    {
      if (String.IsNullOrEmpty(PathName))
        throw new InvalidOperationException("Load must be called before Reload can be used.");

      // Reloads from whichever path the last Load set, which may be the C:\Settings fallback.
      this.XmlDoc.Load(PathName);
    }

    public string this[string key]
    {
      get
      {
        // The key is an XPath evaluated from the document element. A missing node and an empty
        // element both give "". Instance uses the parameterless constructor, so Load must run
        // before this is read.
        XmlNode node = this.XmlDoc.DocumentElement.SelectSingleNode(key);
        return (node == null ? "" : node.InnerText);
      }
    }

    public bool GetBool(string key, bool defaultValue)
    {
      string s = this[key].ToUpper();
      if (s.Length == 0)
        return defaultValue;
      // Any other non-empty text, such as "no" or "2", is false rather than the default.
      return s == "YES" || s == "TRUE" || s == "1" || s == "ON";
    }

    public int GetInt(string key, int defaultValue)
    {
      try
      {
        // A missing, malformed or overflowing value returns the default.
        return int.Parse(this[key]);
      }
      catch
      {
        return defaultValue;
      }
    }

    public double GetDouble(string key, double defaultValue)
    {
      try
      {
        return double.Parse(this[key], System.Globalization.CultureInfo.InvariantCulture);
      }
      catch
      {
        return defaultValue;
      }
    }

    public XmlNode GetXml(string xpath)
    {
      return this.XmlDoc.DocumentElement.SelectSingleNode(xpath);
    }

    // Singleton creation
    private class SingletonCreator
    {
      /// <summary>
      /// The empty static constructor makes the instance be created on first use of Instance rather
      /// than at an earlier, runtime-chosen time.
      /// </summary>
      static SingletonCreator()
      {
      }

      internal static readonly ParamFile instance = new ParamFile();
    }
  }
}
