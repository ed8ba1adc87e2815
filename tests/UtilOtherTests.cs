/*
 * Tests for Util's password, image, XML, exception and folder helpers. Each test builds its own
 * inputs, and file-writing tests use GUID-named temp folders so runs don't collide. The hash test
 * computes the expected value on its own: SHA-1 over the UTF-8 bytes of the salt followed by the
 * password, as uppercase hex without dashes. The image tests reopen every saved file to check both
 * its format and its scaled size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Xunit;

namespace LanraZo.Util.Tests
{
  public class UtilOtherTests
  {
    [Fact]
    public void CreatesPasswordsSaltsAndHashes()
    {
      string password = Util.CreateEasyToReadPassword("seed", 8);
      // With 8 as the argument, the password may be anywhere from 8 to 16 lowercase letters.
      Assert.Matches("^[a-z]{8,16}$", password);

      string salt = Util.CreatePasswordSalt();
      // The salt decodes from Base64 to 32 bytes, and two calls give different salts.
      Assert.Equal(32, Convert.FromBase64String(salt).Length);
      Assert.NotEqual(salt, Util.CreatePasswordSalt());

      string expected;
      using (SHA1 sha = SHA1.Create())
        expected = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + "pw"))).Replace("-", "");
      Assert.Equal(expected, Util.CreateHashedPassword(salt, "pw"));
    }

    [Fact]
    public void ResizesImagesKeepingTheAspectRatio()
    {
      string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      string source = Path.Combine(folder, "source.png");
      using (Bitmap bitmap = new Bitmap(200, 100))
      {
        using (Graphics g = Graphics.FromImage(bitmap))
          g.FillRectangle(Brushes.Red, 0, 0, 200, 100);
        bitmap.Save(source, ImageFormat.Png);
      }

      using (Image small = Util.ResizeImage(source, 50, 50))
        Assert.Equal(new Size(50, 25), small.Size);

      string jpeg = Path.Combine(folder, "small.jpg");
      Util.ResizeImage(source, jpeg, 100, 100, 80L);
      using (Image saved = Image.FromFile(jpeg))
      {
        Assert.Equal(ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
        // Fitting 200x100 into 100x100 scales by 0.5, giving 100x50.
        Assert.Equal(new Size(100, 50), saved.Size);
      }

      string png = Path.Combine(folder, "tall.png");
      using (Image img = Image.FromFile(source))
        Util.ResizeImage(img, png, 400, 40, 100L, "image/png");
      using (Image saved = Image.FromFile(png))
      {
        Assert.Equal(ImageFormat.Png.Guid, saved.RawFormat.Guid);
        // Within 400x40 the height limits the scale: 40/100 = 0.4, so the result is 80x40, even
        // though the width bound would allow enlarging.
        Assert.Equal(new Size(80, 40), saved.Size);
      }

      // An unknown MIME type yields null rather than an exception.
      Assert.Null(Util.GetImageEncoderInfo("image/unknown"));
    }

    [Fact]
    public void BuildsXml()
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml("<root/>");
      XmlNode item = Util.AddNode(doc.DocumentElement, "item", "text");
      Util.AddNode(item, "empty");
      Util.AddAttribute(item, "name", "a");
      Util.AddAttribute(item, "on", true);
      Util.AddAttribute(item, "off", false);
      // AddNode without text makes an empty element, and boolean attributes are written as
      // lowercase true and false.
      Assert.Equal("<root><item name=\"a\" on=\"true\" off=\"false\">text<empty /></item></root>", doc.OuterXml);
    }

    [Fact]
    public void ExceptionMessageListsInnerExceptionsFirst()
    {
      Exception ex;
      try
      {
        throw new InvalidOperationException("outer", new ArgumentException("inner"));
      }
      catch (Exception caught)
      {
        ex = caught;
      }
      string message = Util.GetExceptionMessage(ex);
      // The innermost exception comes first, each written as [TypeName: message] plus CRLF, and
      // the stack trace is included, as the test method's name in the text shows.
      Assert.StartsWith("[ArgumentException: inner]\r\n", message);
      Assert.Contains("[InvalidOperationException: outer]\r\n", message);
      Assert.Contains("ExceptionMessageListsInnerExceptionsFirst", message);
    }

    [Fact]
    public void CreatesNestedFolders()
    {
      string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "a", "b");
      // Neither a nor b exists under the fresh GUID folder, so the call must create the
      // intermediate folders too.
      Util.CreateDirectory(folder);
      Assert.True(Directory.Exists(folder));
    }
  }
}
