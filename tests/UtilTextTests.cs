/*
 * Tests for Util's string helpers: splitting quoted delimited text, joining lists, searching
 * arrays and strings, and cleaning text for SQL, display and HTML. Each assertion pairs one input
 * with its expected output, so the lines below also serve as worked examples of each helper.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace LanraZo.Util.Tests
{
  public class UtilTextTests
  {
    [Fact]
    public void SplitsDelimitedStrings()
    {
      // A quoted field may hold the delimiter, a doubled quote stands for one quote, and a
      // trailing comma yields a final empty field.
      Assert.Equal(new string[] { "a", "b,c", "say \"hi\"", "" }, Util.SplitCSV("a,\"b,c\",\"say \"\"hi\"\"\","));
      Assert.Equal(new string[] { "a", "b;c", "d" }, Util.SplitDelimited("a;\"b;c\";\"d\"", ';'));
      // Passing true keeps the surrounding quotes in the returned fields.
      Assert.Equal(new string[] { "a", "\"b;c\"", "\"d\"" }, Util.SplitDelimited("a;\"b;c\";\"d\"", ';', true));
    }

    [Fact]
    public void MergesAndSearchesStrings()
    {
      // Non-string items are turned into text, so the integer 1 joins as "1".
      Assert.Equal("a|1", Util.MergeArrayUsingDelimiter(new ArrayList { "a", 1 }, "|"));
      Assert.Equal("a, b", Util.MergeListUsingDelimiter(new List<string> { "a", "b" }, ", "));
      Assert.Equal("a, b", Util.MergeListUsingDelimiter(new string[] { "a", "b" }, ", "));
      Assert.Equal("1-2", Util.MergeListUsingDelimiter(new List<int> { 1, 2 }, "-"));
      Assert.Equal("1-2", Util.MergeListUsingDelimiter(new int[] { 1, 2 }, "-"));
      Assert.Equal(1, Util.FindStringInArray(new string[] { "a", "b" }, "b"));
      Assert.Equal(-1, Util.FindStringInArray(new string[] { "a", "b" }, "c"));
      Assert.True(Util.StringContainsAny("hello world", new string[] { "xyz", "wor" }));
      Assert.False(Util.StringContainsAny("hello world", new string[] { "xyz" }));
    }

    [Fact]
    public void CleansUpText()
    {
      // A single quote is doubled, the escape used inside SQL string literals.
      Assert.Equal("O''Brien", Util.CleanSQL("O'Brien"));
      // Each word gets one capital letter, and a hyphen also starts a new word.
      Assert.Equal("Hello World-Wide", Util.GetMixedCase("hELLO wORLD-wide"));
      Assert.Equal("Hello", Util.TruncateString("Hello world", 5));
      // The limit of 12 counts the three dots; the cut falls at the word boundary after Hello
      // rather than mid-word, and text within the limit is left unchanged.
      Assert.Equal("Hello...", Util.TruncateStringWithEllipses("Hello wonderful world", 12));
      Assert.Equal("Short", Util.TruncateStringWithEllipses("Short", 12));
      // With false, tags are removed but entities stay; with true, entities are decoded as well,
      // and &nbsp; becomes a plain space.
      Assert.Equal("Hi&nbsp;you &amp; me", Util.StripHTML("<p>Hi&nbsp;<b>you</b> &amp; me</p>", false));
      Assert.Equal("Hi you & me <ok>", Util.StripHTML("<p>Hi&nbsp;<b>you</b> &amp; me &lt;ok&gt;</p>", true));
      // Accents are dropped and ligatures spelled out, e.g. Æ becomes AE.
      Assert.Equal("Cafe AEroe Strasse", Util.RemoveDiacritics("Café Ærø Straşse"));
      // abcdef is split after 5 characters, camelCase breaks before Case, and _x gets a marker
      // before the underscore.
      Assert.Equal("abcde|f camel|Case |_x", Util.InsertWrapCharacters("abcdef camelCase _x", 5, "|"));

      ArrayList names = new ArrayList { "beta", "Alpha", "gamma" };
      // The comparer ignores case, so Alpha sorts before beta.
      names.Sort(new StringCaseInsensitiveCompare());
      Assert.Equal(new object[] { "Alpha", "beta", "gamma" }, names.ToArray());
    }
  }
}
