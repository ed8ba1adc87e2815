/*
 * Tests for SoapExceptionHelper, which reads the message and description children of a
 * SoapException's detail node. One test builds the detail element with the SOAP detail name and
 * namespace and fills it through Util.AddNode. The other test passes no detail and expects empty
 * strings rather than null.
 */
using System.Web.Services.Protocols;
using System.Xml;
using Xunit;

namespace LanraZo.Util.Tests
{
  public class SoapExceptionHelperTests
  {
    [Fact]
    public void ReadsMessageAndDescriptionFromDetail()
    {
      XmlDocument doc = new XmlDocument();
      XmlNode detail = doc.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
      Util.AddNode(detail, "message", "Not found");
      Util.AddNode(detail, "description", "No such order");
      SoapExceptionHelper helper = new SoapExceptionHelper(new SoapException("fault", SoapException.ServerFaultCode, "", detail));
      Assert.Equal("Not found", helper.Message);
      Assert.Equal("No such order", helper.Description);
    }

    [Fact]
    public void NoDetailGivesEmptyStrings()
    {
      SoapExceptionHelper helper = new SoapExceptionHelper(new SoapException("fault", SoapException.ClientFaultCode));
      Assert.Equal("", helper.Message);
      Assert.Equal("", helper.Description);
    }
  }
}
