/*
 * Static helpers for the rest of the program, with no shared state. They read typed values out of
 * DataRow and DataRowView cells, using a default on DBNull or a failed conversion. They split and
 * join delimited text (including quoted fields), reshape strings (mixed case, truncation, tag
 * stripping, diacritic folding, wrap points) and generate passwords, salts and salted hashes. They
 * also create nested directories, resize and re-encode images, build XML nodes and turn a typed
 * list into a DataTable. A few methods chain: the ResizeImage overloads funnel into the
 * Image-based resize, SplitCSV into SplitDelimited, and the password generator into the two
 * private random helpers. Small comparer and list-item classes follow the main class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web.Security;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Reflection;

namespace LanraZo.Util
{
  public class Util
  {
    /// <summary>
    /// Private, so no instance can be created from outside; every member of the class is static and
    /// is called through the type name.
    /// </summary>
    private Util()
    {
    }

    /// <summary>
    /// Returns true if the DataSet contains data
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool ContainsData(DataSet data)
    {
      // Only the first table is checked, so a DataSet whose first table is empty returns false
      // even if a later table has rows; with zero tables the && short-circuits before Tables[0] is
      // indexed.
      return data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0;
    }

    /// <summary>
    /// Insert a row at the top of the table with the text in the first column.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="text"></param>
    public static void InsertFirstRow(DataTable table, string text)
    {
      // NewRow gives a row with the table's schema that is not yet in the table; columns other
      // than the first keep their defaults, and the row becomes the first row only at InsertAt.
      DataRow row = table.NewRow();
      row[0] = text;
      table.Rows.InsertAt(row, 0);
    }

    //for 2 columns
    public static void InsertFirstRow(DataTable table, string text1, string text2)
    {
      // Needs at least two columns, or the assignment to index 1 throws.
      DataRow row = table.NewRow();
      row[0] = text1;
      row[1] = text2;
      table.Rows.InsertAt(row, 0);
    }

    //for 2 columns, int and string
    public static void InsertFirstRow(DataTable table, int value, string text)
    {
      // The int goes into column 0, so that column must accept an integer value.
      DataRow row = table.NewRow();
      row[0] = value;
      row[1] = text;
      table.Rows.InsertAt(row, 0);
    }

    public static string CleanSQL(string text)
    {
      // Doubles each single quote, e.g. O'Brien becomes O''Brien; a null input is returned
      // unchanged as null.
      if (text != null)
        return text.Replace("'", "''");   //just escape single quotes
      return text;
    }

    #region GetDataRow methods

    public static string GetDataRowString(DataRow row, string field)
    {
      object val = row[field];
      // DBNull becomes an empty string and any other value its ToString text; an unknown field
      // name throws from the row indexer.
      return Convert.IsDBNull(val) ? string.Empty : val.ToString();
    }

    public static string GetDataRowString(DataRow row, DataColumn col)
    {
      object val = row[col];
      return Convert.IsDBNull(val) ? string.Empty : val.ToString();
    }

    public static string GetDataRowString(DataRowView row, string field)
    {
      object val = row[field];
      return Convert.IsDBNull(val) ? string.Empty : val.ToString();
    }

    public static int GetDataRowInt(DataRow row, string field)
    {
      try
      {
        // The row lookup sits inside the try, so DBNull, non-numeric text, overflow and even a
        // missing column all yield 0, which cannot be told apart from a stored zero.
        return Convert.ToInt32(row[field]);
      }
      catch
      {
        return 0;
      }
    }

    public static int GetDataRowInt(DataRow row, DataColumn col)
    {
      try
      {
        return Convert.ToInt32(row[col]);
      }
      catch
      {
        return 0;
      }
    }

    public static int GetDataRowInt(DataRowView row, string field)
    {
      // Unlike the DataRow versions, only DBNull is mapped to 0 here; conversion failures and
      // unknown names propagate to the caller.
      object val = row[field];
      return Convert.IsDBNull(val) ? 0 : Convert.ToInt32(val);
    }

    public static decimal GetDataRowDecimal(DataRow row, string field)
    {
      try
      {
        // Same catch-all as the int version: any failure, including a missing column, returns 0.
        return Convert.ToDecimal(row[field]);
      }
      catch
      {
        return 0;
      }
    }

    public static decimal GetDataRowDecimal(DataRowView row, string field)
    {
      object val = row[field];
      return Convert.IsDBNull(val) ? 0 : Convert.ToDecimal(val);
    }

    public static decimal GetDataRowDecimal(DataRow row, DataColumn col)
    {
      try
      {
        return Convert.ToDecimal(row[col]);
      }
      catch
      {
        return 0;
      }
    }

    public static double GetDataRowDouble(DataRow row, string field)
    {
      try
      {
        // Any exception from the lookup or conversion returns 0.
        return Convert.ToDouble(row[field]);
      }
      catch
      {
        return 0;
      }
    }

    public static double GetDataRowDouble(DataRow row, DataColumn col)
    {
      try
      {
        return Convert.ToDouble(row[col]);
      }
      catch
      {
        return 0;
      }
    }

    public static double GetDataRowDouble(DataRowView row, string field)
    {
      object val = row[field];
      return Convert.IsDBNull(val) ? 0 : Convert.ToDouble(val);
    }

    public static DateTime GetDataRowDateTime(DataRow row, string field)
    {
      object val = row[field];
      // DBNull maps to DateTime.MinValue as the empty marker; there is no try, so unconvertible
      // values throw instead of defaulting.
      return Convert.IsDBNull(val) ? DateTime.MinValue : Convert.ToDateTime(val);
    }

    public static DateTime GetDataRowDateTime(DataRow row, DataColumn col)
    {
      object val = row[col];
      return Convert.IsDBNull(val) ? DateTime.MinValue : Convert.ToDateTime(val);
    }

    public static DateTime GetDataRowDateTime(DataRowView row, string field)
    {
      object val = row[field];
      return Convert.IsDBNull(val) ? DateTime.MinValue : Convert.ToDateTime(val);
    }

    public static bool GetDataRowBoolean(DataRow row, string field)
    {
      object val = row[field];
      // The && short-circuits, so ToBoolean never sees DBNull; DBNull reads as false and a string
      // cell must parse as true or false.
      return !(Convert.IsDBNull(val)) && Convert.ToBoolean(val);
    }

    public static bool GetDataRowBoolean(DataRow row, DataColumn col)
    {
      object val = row[col];
      return !(Convert.IsDBNull(val)) && Convert.ToBoolean(val);
    }

    public static bool GetDataRowBoolean(DataRowView row, string field)
    {
      object val = row[field];
      return !(Convert.IsDBNull(val)) && Convert.ToBoolean(val);
    }

    #endregion GetDataRow methods

    #region Safe Convert methods

    public static decimal SafeConvertDecimal(object val)
    {
      try
      {
        // A null argument converts to 0 without an exception; any conversion failure is also
        // caught and returns 0.
        return Convert.ToDecimal(val);
      }
      catch
      {
        return 0;
      }
    }

    public static int SafeConvertInt(object val)
    {
      try
      {
        return Convert.ToInt32(val);
      }
      catch
      {
        return 0;
      }
    }

    public static double SafeConvertDouble(object val)
    {
      try
      {
        return Convert.ToDouble(val);
      }
      catch
      {
        return 0;
      }
    }

    public static DateTime SafeConvertDateTime(object val)
    {
      try
      {
        // A null argument gives DateTime.MinValue, and any failure is caught and returns the same
        // value.
        return Convert.ToDateTime(val);
      }
      catch
      {
        return DateTime.MinValue;
      }
    }

    #endregion Safe Convert methods

    /// <summary>
    /// Return a string containing data from a column, separated by the supplied delimiter
    /// </summary>
    /// <param name="table"></param>
    /// <param name="field"></param>
    /// <returns></returns>
    public static string GetDelimitedColumnData(DataTable table, string field, string delimiter)
    {
      StringBuilder output = new StringBuilder();

      // DBNull cells are skipped entirely, so they leave no empty slot between delimiters.
      foreach (DataRow row in table.Rows)
      {
        if (!Convert.IsDBNull(row[field]))
        {
          // The delimiter is added before every value except when nothing has been written yet,
          // judged by the builder's length; an empty first value therefore leaves no delimiter
          // behind it, e.g. "", "a", "b" gives "a,b".
          if (output.Length > 0)
            output.Append(delimiter);

          output.Append(row[field].ToString());
        }
      }

      return output.ToString();
    }

    /// <summary>
    /// Return a string containing data from a column, separated by commas
    /// </summary>
    /// <param name="table"></param>
    /// <param name="field"></param>
    /// <returns></returns>
    public static string GetDelimitedColumnData(DataTable table, string field)
    {
      return GetDelimitedColumnData(table, field, ",");
    }

    public static ArrayList GetArrayListColumnData(DataTable table, string field)
    {
      ArrayList output = new ArrayList();

      foreach (DataRow row in table.Rows)
      {
        // DBNull cells are skipped; every other value is stored as its ToString text.
        if (!Convert.IsDBNull(row[field]))
          output.Add(row[field].ToString());
      }

      return output;
    }

    public static int FindStringInArray(string[] stringList, string stringToFind)
    {
      for (int i = 0; i < stringList.Length; i++)
      {
        // Exact, case-sensitive string equality; the index of the first match is returned, or -1
        // when none is found.
        if (stringList[i] == stringToFind)
          return i;
      }
      return -1;
    }

    public static string[] SplitDelimited(string str, char delimiter)
    {
      return SplitDelimited(str, delimiter, false);
    }

    public static string[] SplitDelimited(string str, char delimiter, bool keepQuotes)
    {
      // Handle a string with quotes.
      ArrayList vals = new ArrayList();

      bool inQuotes = false;
      int startPos = 0;

      // A field is quoted only when its very first character is a double quote; a delimiter inside
      // a quoted field is kept as text unless the character before it is a closing quote. Example:
      // a,"b,c",d gives a, then b,c, then d.
      for (int pos = 0; pos < str.Length; pos++)
      {
        if ((pos == startPos) && (str[pos] == '\"'))
        {
          // Open Quotes detected.
          inQuotes = true;
        }
        else if (str[pos] == delimiter)
        {
          // Outside quotes every delimiter ends a field, so a trailing delimiter produces a
          // trailing empty field.
          if (!inQuotes)
          {
            // A comma
            vals.Add(str.Substring(startPos, pos - startPos).Replace("\"\"", "\""));
            // The next field starts just after the delimiter.
            startPos = pos + 1;
          }
          else if (startPos + 1 < pos && str[pos - 1] == '\"')
          {
            // Close quotes detected.
            if (keepQuotes)
              vals.Add(str.Substring(startPos, pos - startPos).Replace("\"\"", "\""));
            else
              vals.Add(str.Substring(startPos + 1, pos - startPos - 2).Replace("\"\"", "\""));
            // The test startPos + 1 < pos keeps a lone opening quote from also counting as the
            // closing one.
            startPos = pos + 1;
            inQuotes = false;
          }
        }
      }// End of for ( int pos...

      // Handle the last value.
      if (inQuotes && startPos + 1 < str.Length && str[str.Length - 1] == '\"')
      {
        // The last field is unquoted only if it opened with a quote, ends with one and is longer
        // than one character; otherwise the rest of the string is taken as it stands, opening
        // quote included.
        if (keepQuotes)
          vals.Add(str.Substring(startPos, str.Length - startPos).Replace("\"\"", "\""));
        else
          vals.Add(str.Substring(startPos + 1, str.Length - startPos - 2).Replace("\"\"", "\""));
      }
      else
      {
        // An empty input string reaches here with startPos 0 and returns one empty field; in every
        // field a doubled quote collapses to a single quote.
        vals.Add(str.Substring(startPos).Replace("\"\"", "\""));
      }

      return (string[])vals.ToArray(typeof(string));
    }

    public static string[] SplitCSV(string str)
    {
      // Quotes are stripped because keepQuotes is false.
      return SplitDelimited(str, ',');
    }

    public static string MergeArrayUsingDelimiter(ArrayList items, string delimiter)
    {
      StringBuilder output = new StringBuilder();
      foreach (object item in items)
      {
        // Separator placement follows the same first-item rule as GetDelimitedColumnData; an empty
        // list gives an empty string.
        if (output.Length > 0)
          output.Append(delimiter);
        output.Append(item.ToString());
      }
      return output.ToString();
    }

    public static string MergeListUsingDelimiter(List<string> items, string delimiter)
    {
      StringBuilder output = new StringBuilder();
      foreach (string item in items)
      {
        if (output.Length > 0)
          output.Append(delimiter);
        output.Append(item);
      }
      return output.ToString();
    }

    public static string MergeListUsingDelimiter(string[] items, string delimiter)
    {
      StringBuilder output = new StringBuilder();
      foreach (string item in items)
      {
        if (output.Length > 0)
          output.Append(delimiter);
        output.Append(item);
      }
      return output.ToString();
    }

    public static string MergeListUsingDelimiter(List<int> items, string delimiter)
    {
      StringBuilder output = new StringBuilder();
      foreach (int item in items)
      {
        if (output.Length > 0)
          output.Append(delimiter);
        // Appends the number's text form, not a character code.
        output.Append(item);
      }
      return output.ToString();
    }

    public static string MergeListUsingDelimiter(int[] items, string delimiter)
    {
      StringBuilder output = new StringBuilder();
      foreach (int item in items)
      {
        if (output.Length > 0)
          output.Append(delimiter);
        output.Append(item);
      }
      return output.ToString();
    }

    /// <summary>
    /// Return a string in mixed case
    /// Capitalize the first letter of any word and lower case the rest
    /// of the letters in the word.
    /// </summary>
    public static string GetMixedCase(string text)
    {
      bool caps = true;
      StringBuilder strOut = new StringBuilder();
      // The whole text is lowered first, so the loop only has to raise the first letter of each
      // word.
      strOut.Append(text.ToLower());
      char currentChar;
      int length = text.Length;

      for (int i = 0; i < length; i++)
      {
        currentChar = strOut[i];
        // Any character that is not a letter or digit starts a new word, so "o'neil" becomes
        // "O'Neil" and "hello WORLD-foo" becomes "Hello World-Foo".
        if (Char.IsLetterOrDigit(currentChar))
        {
          if (caps)
          {
            // A digit or accented letter at a word start leaves caps set, so the next a-z letter
            // is raised, e.g. "3rd" becomes "3Rd".
            if (currentChar >= 'a' && currentChar <= 'z')     //Uppercase only a-z, leave punctuation and accents
            {
              // Moves the character from the a-z range to the A-Z range by the fixed distance
              // between them.
              strOut[i] = Convert.ToChar(currentChar - 'a' + 'A');
              caps = false;
            }
          }
        }
        else
        {
          caps = true;
        }
      }

      return strOut.ToString();
    }

    public static void WriteTableToDelimitedFile(string fileName, DataTable data)
    {
      // The StreamWriter replaces any existing file at that path; the first line holds the column
      // names.
      using (StreamWriter file = new StreamWriter(fileName))
      {
        StringBuilder line = new StringBuilder();
        foreach (DataColumn col in data.Columns)
        {
          if (line.Length > 0)
            line.Append('\t');
          line.Append(col.ColumnName);
        }
        file.WriteLine(line);

        foreach (DataRow row in data.Rows)
        {
          line = new StringBuilder();
          foreach (DataColumn col in data.Columns)
          {
            if (line.Length > 0)
              line.Append('\t');
            // Values are appended through their ToString text, so DBNull writes as an empty field
            // between tabs.
            line.Append(row[col]);
          }
          file.WriteLine(line);
        }
      }
    }

    public static string CreateEasyToReadPassword(string nameSeed, int lengthToGenerate)
    {
      using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
      {
        StringBuilder password = new StringBuilder();
        bool lastWasConsonant = false;
        double chooser;
        char c;
        for (int j = 0; j < lengthToGenerate; j++)
        {
          chooser = NextRandomDouble(rng);
          // Letters alternate: after a consonant only the vowel branch can run. After a vowel, a
          // draw below 0.15 gives a doubled consonant, 0.15 to 0.95 a single consonant, and the
          // rest another vowel; at the start (empty password) the doubled branch is skipped.
          if (password.Length > 0 && !lastWasConsonant && chooser < 0.15)
          {
            c = "bdfglmnpst"[NextRandomInt(rng, "bdfglmnpst".Length)];
            password.Append(c);
            // The doubled consonant adds two characters in one pass, so the result can be longer
            // than lengthToGenerate, which counts passes, not characters.
            password.Append(c);
            lastWasConsonant = true;
          }
          else if (!lastWasConsonant && chooser < 0.95)
          {
            c = "bcdfghklmnpqrstv"[NextRandomInt(rng, "bcdfghklmnpqrstv".Length)];
            password.Append(c);
            lastWasConsonant = true;
          }
          else
          {
            c = "aeiou"[NextRandomInt(rng, "aeiou".Length)];
            password.Append(c);
            lastWasConsonant = false;
          }
        }

        return password.ToString();
      }
    }

    private static double NextRandomDouble(RNGCryptoServiceProvider rng)
    {
      byte[] buffer = new byte[4];
      rng.GetBytes(buffer);
      // Four random bytes form a uint from 0 to 4294967295, divided by 4294967296.0, so the result
      // lies in [0, 1) and never reaches 1; the + 1.0 makes the sum a double, so it cannot
      // overflow.
      return BitConverter.ToUInt32(buffer, 0) / (uint.MaxValue + 1.0);
    }

    private static int NextRandomInt(RNGCryptoServiceProvider rng, int maxValue)
    {
      // Scaling the [0, 1) value and truncating gives an index from 0 to maxValue - 1, e.g.
      // maxValue 5 gives 0 to 4.
      return (int)(NextRandomDouble(rng) * maxValue);
    }

    /// <summary>
    /// Create a random salt.
    /// </summary>
    public static string CreatePasswordSalt()
    {
      using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
      {
        byte[] buffer = new byte[32];
        rng.GetBytes(buffer);
        // 32 random bytes encode to a 44-character Base64 string; this salt must be stored with
        // the hash so the same value can be passed to CreateHashedPassword again.
        return Convert.ToBase64String(buffer);
      }
    }

    /// <summary>
    /// Create a hashed password by hashing together salt and password.
    /// </summary>
    public static string CreateHashedPassword(string salt, string password)
    {
      // The salt is prepended to the password before hashing, so a check must combine the stored
      // salt and candidate in the same order; the result is a hexadecimal digest string.
      return FormsAuthentication.HashPasswordForStoringInConfigFile(salt + password, "SHA1");
    }

    /// <summary>
    /// Truncate a string at the specified length.  If the next character is not whitespace, then step back to the first whitespace, and add ellipses
    /// </summary>
    /// <param name="s"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static string TruncateStringWithEllipses(string s, int length)
    {
      // A null or already-short string is returned unchanged; otherwise the result, ellipsis
      // included, is at most length characters.
      if (s == null || s.Length <= length)
        return s;

      //Walk backwards
      int pos = length - 3;
      bool foundWhitespace = false;
      while (true)
      {
        // Starting at length - 3 leaves room for the "..."; after whitespace has been seen, the
        // first non-whitespace character marks where the kept text ends, so trailing spaces are
        // dropped. Example: "The quick brown fox" with length 12 gives "The quick...".
        if (Char.IsWhiteSpace(s[pos]))
          foundWhitespace = true;
        else if (foundWhitespace)
          return s.Substring(0, pos + 1) + "...";

        pos--;
        // With no word break found before the start, the string is cut hard at length - 3 and the
        // ellipsis appended.
        if (pos <= 0)
          return s.Substring(0, length - 3) + "...";
      }
    }

    public static string TruncateString(string s, int length)
    {
      if (s == null || s.Length <= length)
        return s;
      // A plain cut with no ellipsis and no search for a word break.
      return s.Substring(0, length);
    }

    /// <summary>
    /// Create directories as needed.
    /// </summary>
    /// <param name="directory"></param>
    public static void CreateDirectory(string directory)
    {
      if (!Directory.Exists(directory))
      {
        // Only backslashes separate levels, and empty segments from doubled or leading backslashes
        // are skipped below.
        string[] paths = directory.Split('\\');
        //Keep the leading separators of a rooted (\folder) or network (\\server\share) path
        StringBuilder builder = new StringBuilder(directory.Substring(0, directory.Length - directory.TrimStart('\\').Length));
        // Two or more leading backslashes mark a network path. For \\server\share\a the split
        // gives "", "", "server", "share", "a", so indexes 2 and 3 are only appended and creation
        // starts at index 4.
        bool networkPath = builder.Length > 1;
        for (int i = 0; i < paths.Length; i++)
        {
          if (paths[i] != String.Empty)
          {
            builder.Append(paths[i]);
            //A network path's server and share are there already
            if (!(networkPath && i < 4) && !Directory.Exists(builder.ToString()))
            {
              try
              {
                // Each missing level is created in turn as the path grows one segment at a time.
                Directory.CreateDirectory(builder.ToString());
              }
              catch (System.Security.SecurityException)
              {
                //This happens sometimes on network shares, but it works anyway.
                if (i == paths.Length - 1)
                  throw;
              }
            }
            // The separator is added after each segment so the next one is appended as a child.
            builder.Append(@"\");
          }
        }
      }
    }

    //See if at least one value is contained in s
    public static bool StringContainsAny(string s, string[] matches)
    {
      foreach (string match in matches)
      {
        // Case-sensitive ordinal test; an empty matches array returns false, while an empty string
        // among the matches always returns true.
        if (s.Contains(match))
          return true;
      }
      return false;
    }

    public static void RemoveColumnsFromTable(DataTable table, string[] columnsToKeep)
    {
      // Names are copied first because removing columns while enumerating table.Columns would
      // break the enumeration.
      List<string> columns = new List<string>();
      foreach (DataColumn col in table.Columns)
        columns.Add(col.ColumnName);

      foreach (string column in columns)
      {
        // The column name is lowered before an exact, case-sensitive search, so columnsToKeep must
        // hold lowercase names: keeping "id" keeps a column "ID", but keeping "ID" removes it.
        if (Util.FindStringInArray(columnsToKeep, column.ToLower()) < 0)
          table.Columns.Remove(column);
      }
    }

    public static string StripHTML(string s, bool convertEscapedHtmlToText)
    {
      string tagStrippingPattern = @"<(.|\n)*?>";
      // The lazy pattern removes each tag from < to the nearest >, even across line breaks.
      string strippedText = Regex.Replace(s, tagStrippingPattern, string.Empty);
      // Only these four entities are turned back into text; any other entity stays as written.
      if (convertEscapedHtmlToText)
      {
        strippedText = strippedText.Replace("&nbsp;", " ");
        strippedText = strippedText.Replace("&amp;", "&");
        strippedText = strippedText.Replace("&lt;", "<");
        strippedText = strippedText.Replace("&gt;", ">");
      }
      return strippedText;
    }

    public static Image ResizeImage(Image img, int maxWidth, int maxHeight)
    {
      double wRatio = (double)img.Width / maxWidth;
      double hRatio = (double)img.Height / maxHeight;
      // The larger ratio is the dimension that overflows most, so both sides fit while the aspect
      // ratio is kept. Example: 1600x1200 into 800x800 gives ratios 2 and 1.5, so the result is
      // 800x600; an image smaller than the box is enlarged.
      double ratio = Math.Max(wRatio, hRatio);
      int newWidth = (int)(img.Width / ratio);
      int newHeight = (int)(img.Height / ratio);

      Bitmap b = new Bitmap(newWidth, newHeight);
      // Copies the source resolution so the new image keeps the same DPI.
      b.SetResolution(img.HorizontalResolution, img.VerticalResolution);
      using (Graphics g = Graphics.FromImage(b))
      {
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.DrawImage(img, 0, 0, newWidth, newHeight);
      }

      // The caller owns the returned bitmap and must dispose it.
      return b;
    }

    public static Image ResizeImage(string sourceFileName, int maxWidth, int maxHeight)
    {
      // The new bitmap is drawn before the source is disposed, so the returned image does not
      // depend on the loaded file.
      using (Bitmap img = new Bitmap(sourceFileName))
      {
        return ResizeImage(img, maxWidth, maxHeight);
      }
    }

    public static void ResizeImage(string sourceFileName, string destFileName, int maxWidth, int maxHeight, long quality)
    {
      // Uses the JPEG encoder by default.
      ResizeImage(sourceFileName, destFileName, maxWidth, maxHeight, quality, "image/jpeg");
    }

    public static void ResizeImage(Image img, string destFileName, int maxWidth, int maxHeight, long quality)
    {
      ResizeImage(img, destFileName, maxWidth, maxHeight, quality, "image/jpeg");
    }

    public static void ResizeImage(string sourceFileName, string destFileName, int maxWidth, int maxHeight, long quality, string mimeType)
    {
      using (Image b = ResizeImage(sourceFileName, maxWidth, maxHeight))
      {
        ImageCodecInfo myImageCodecInfo = GetImageEncoderInfo(mimeType);
        System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
        EncoderParameters myEncoderParameters = new EncoderParameters(1);
        // For JPEG the Quality parameter is a level from 0 to 100; it must be a long to match this
        // EncoderParameter overload.
        EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
        myEncoderParameters.Param[0] = myEncoderParameter;
        b.Save(destFileName, myImageCodecInfo, myEncoderParameters);
      }
    }

    public static void ResizeImage(Image img, string destFileName, int maxWidth, int maxHeight, long quality, string mimeType)
    {
      using (Image b = ResizeImage(img, maxWidth, maxHeight))
      {
        ImageCodecInfo myImageCodecInfo = GetImageEncoderInfo(mimeType);
        System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
        EncoderParameters myEncoderParameters = new EncoderParameters(1);
        EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
        myEncoderParameters.Param[0] = myEncoderParameter;
        b.Save(destFileName, myImageCodecInfo, myEncoderParameters);
      }
    }

    public static ImageCodecInfo GetImageEncoderInfo(string mimeType)
    {
      int j;
      ImageCodecInfo[] encoders;
      encoders = ImageCodecInfo.GetImageEncoders();
      for (j = 0; j < encoders.Length; ++j)
      {
        // Exact, case-sensitive MIME type match among the installed GDI+ encoders; null is
        // returned when none matches.
        if (encoders[j].MimeType == mimeType)
          return encoders[j];
      }
      return null;
    }

    /// <summary>
    /// Get the message for the exception; include the inner exception messages as well.
    /// </summary>
    /// <param name="ex"></param>
    /// <returns></returns>
    public static string GetExceptionMessage(Exception ex)
    {
      StringBuilder msgBuilder = new StringBuilder();

      // Recursion puts the innermost exception first, so an outer exception wrapping an inner one
      // gives the inner block followed by the outer block.
      if (ex.InnerException != null)
        msgBuilder.Append(GetExceptionMessage(ex.InnerException));

      msgBuilder.Append('[');
      msgBuilder.Append(ex.GetType().Name);
      msgBuilder.Append(": ");
      if (ex.Message != null)
        msgBuilder.Append(ex.Message);
      msgBuilder.Append("]\r\n");
      if (ex.StackTrace != null)
        msgBuilder.Append(ex.StackTrace.Replace("   at ", "   "));
      msgBuilder.Append("\r\n\r\n");

      return msgBuilder.ToString();
    }

    public static XmlNode AddNode(XmlNode root, string name)
    {
      return Util.AddNode(root, name, null);
    }

    public static XmlNode AddNode(XmlNode root, string name, string val)
    {
      // The element is created by the node's owning document so it can be appended under root.
      XmlElement newNode = root.OwnerDocument.CreateElement(name);
      // With a null value the element is left empty; the appended node is returned so children can
      // be added beneath it.
      if (val != null)
        newNode.InnerText = val;
      return root.AppendChild(newNode);
    }

    public static XmlAttribute AddAttribute(XmlNode root, string name, string val)
    {
      XmlAttribute newAttrib = root.OwnerDocument.CreateAttribute(name);
      newAttrib.Value = val;
      // If root already has an attribute with this name, Append replaces it rather than adding a
      // second one.
      return root.Attributes.Append(newAttrib);
    }

    public static XmlAttribute AddAttribute(XmlNode root, string name, bool val)
    {
      // Writes lower-case "true" or "false", the forms XML booleans use.
      return AddAttribute(root, name, val ? "true" : "false");
    }

    /// <summary>
    /// Removes diacritics from a unicode string.
    /// </summary>
    public static string RemoveDiacritics(string str)
    {
      // Explicit replacements run first; ligatures and some letters become several characters,
      // e.g. "Köln" becomes "Koeln" and "Æ" becomes "AE".
      str = str.Replace('à', 'a');
      str = str.Replace('À', 'A');
      str = str.Replace('â', 'a');
      str = str.Replace('Â', 'A');
      str = str.Replace('ä', 'a');
      str = str.Replace('Ä', 'A');
      str = str.Replace('á', 'a');
      str = str.Replace('Á', 'A');
      str = str.Replace('ã', 'a');
      str = str.Replace('Ã', 'A');
      str = str.Replace('å', 'a');
      str = str.Replace('Å', 'A');
      str = str.Replace("æ", "ae");
      str = str.Replace("Æ", "AE");
      str = str.Replace('ç', 'c');
      str = str.Replace('Ç', 'C');
      str = str.Replace('é', 'e');
      str = str.Replace('É', 'E');
      str = str.Replace('è', 'e');
      str = str.Replace('È', 'E');
      str = str.Replace('ê', 'e');
      str = str.Replace('Ê', 'E');
      str = str.Replace('ë', 'e');
      str = str.Replace('Ë', 'E');
      str = str.Replace("ð", "eth");
      str = str.Replace("Ð", "ETH");
      str = str.Replace('ì', 'i');
      str = str.Replace('Ì', 'I');
      str = str.Replace('î', 'i');
      str = str.Replace('Î', 'I');
      str = str.Replace('ï', 'i');
      str = str.Replace('Ï', 'I');
      str = str.Replace('ı', 'i');
      str = str.Replace('İ', 'I');
      str = str.Replace('ğ', 'g');
      str = str.Replace('Ğ', 'G');
      str = str.Replace('ş', 's');
      str = str.Replace('Ş', 'S');
      str = str.Replace('ñ', 'n');
      str = str.Replace('ò', 'o');
      str = str.Replace('Ò', 'O');
      str = str.Replace('ô', 'o');
      str = str.Replace('Ô', 'O');
      str = str.Replace('ó', 'o');
      str = str.Replace('Ó', 'O');
      str = str.Replace('õ', 'o');
      str = str.Replace('Õ', 'O');
      str = str.Replace("ø", "oe");
      str = str.Replace("Ø", "OE");
      str = str.Replace("ö", "oe");
      str = str.Replace("Ö", "OE");
      str = str.Replace("œ", "oe");
      str = str.Replace("Œ", "OE");
      str = str.Replace("Þ", "TH");
      str = str.Replace("þ", "th");
      str = str.Replace('ù', 'u');
      str = str.Replace('Ù', 'U');
      str = str.Replace('û', 'u');
      str = str.Replace('Û', 'U');
      str = str.Replace('ú', 'u');
      str = str.Replace('Ú', 'U');
      str = str.Replace('ü', 'u');
      str = str.Replace('Ü', 'U');
      str = str.Replace('ƿ', 'w');
      str = str.Replace('Ƿ', 'W');
      str = str.Replace('ý', 'y');
      str = str.Replace('Ý', 'Y');
      str = str.Replace('ȳ', 'y');
      str = str.Replace('ÿ', 'y');

      //We're expecting the input to be unicode.  Convert it to ascii with question marks
      byte[] tempBytes;
      // Characters the code page cannot hold become question marks on encoding, and every byte
      // above 127 decodes as a question mark under ASCII, so the result has only 7-bit characters.
      tempBytes = System.Text.Encoding.GetEncoding("ISO-8859-8").GetBytes(str);

      //Now convert it back to unicode before returning it, the code page's high bytes as question marks.
      return System.Text.Encoding.ASCII.GetString(tempBytes);
    }

    /// <summary>
    /// This can be used to break up long strings into something that can be handled by a browser.
    /// </summary>
    /// <param name="maxSegmentLength">
    /// The maximum length of a sequence of characters without whitespace.  This method will create
    /// breaks before underscores or hyphens.  It will also create breaks between lower case and
    /// upper case letters.
    /// </param>
    public static string InsertWrapCharacters(string str, int maxSegmentLength, string breakCode)
    {
      StringBuilder output = new StringBuilder();
      int segmentLength = 0;
      bool previousCharWasLowerCase = false;

      foreach (char c in str.ToCharArray())
      {
        // Only a plain space counts as a break that resets the segment; tabs and other whitespace
        // are treated as ordinary characters.
        if (c == ' ')
        {
          output.Append(c);
          segmentLength = 0;
          previousCharWasLowerCase = false;
        }
        else if ((c == '-')
          || (c == '_')
          || (Char.IsUpper(c) && previousCharWasLowerCase))
        {
          // The break code goes before the hyphen, underscore or capital, and that character
          // counts as the first of the new segment. Example: "fooBar_baz" becomes "foo", break,
          // "Bar", break, "_baz".
          output.Append(breakCode);
          segmentLength = 1;
          output.Append(c);
          previousCharWasLowerCase = false;
        }
        else
        {
          // A run longer than the limit is split every maxSegmentLength characters, e.g. "abcdefg"
          // with limit 3 becomes "abc", break, "def", break, "g".
          if (segmentLength >= maxSegmentLength)
          {
            output.Append(breakCode);
            segmentLength = 0;
          }
          segmentLength++;
          output.Append(c);
          // Digits and other non-capitals also count as lower case here, so a capital after a
          // digit starts a new segment.
          previousCharWasLowerCase = !Char.IsUpper(c);
        }
      }

      return output.ToString();
    }

    public static DataTable ListToTable<T>(List<T> rows)
    {
      DataTable dt = new DataTable();

      PropertyInfo[] cols = typeof(T).GetProperties();
      // One column per public property of T, in the order reflection returns them, typed as the
      // property's type.
      Array.ForEach(cols, p => dt.Columns.Add(p.Name, p.PropertyType));

      foreach (T t in rows)
      {
        object[] vals = new object[cols.Length];

        for (int i = 0; i < vals.Length; i++)
        {
          // Values are read in the same order as the columns so each lands in its matching column;
          // an empty list gives the columns with no rows.
          vals[i] = cols[i].GetValue(t, null);
        }

        dt.Rows.Add(vals);
      }

      return dt;
    }
  }

  public class StringCaseInsensitiveCompare : IComparer
  {
    public int Compare(Object x, Object y)
    {
      // Case-insensitive comparison with the current culture; a non-string argument fails the
      // cast.
      return String.Compare((String)x, (String)y, true);
    }
  }

  /// <summary>
  /// Pairs an integer id with display text; ToString returns the text, so anything showing the
  /// item's ToString shows the text.
  /// </summary>
  public class ListItemNameInt
  {
    private string _text;
    private int _id;

    public ListItemNameInt(int id, string text)
    {
      _text = text;
      _id = id;
    }

    public string Text
    {
      get { return _text; }
    }

    public int Id
    {
      get { return _id; }
    }

    public override string ToString()
    {
      return _text;
    }
  }

  /// <summary>
  /// Pairs a display name with any object; ToString returns the name, and the object is only read
  /// back through Data.
  /// </summary>
  public class ListItemNameObject
  {
    private string _name;
    private Object _data;

    public ListItemNameObject(string name, object data)
    {
      _name = name;
      _data = data;
    }

    public override string ToString()
    {
      return _name;
    }

    public Object Data
    {
      get { return _data; }
    }
  }
}
