using System;
using LanraZo.Util;

namespace Example
{
  // A caller's program: reads a secret from a settings file, encrypts a text
  // with it and decrypts it back, then splits the text as comma-separated fields.
  class Program
  {
    static int Main(string[] args)
    {
      if (args.Length != 2)
      {
        Console.WriteLine("usage: Example <settings.xml> <text>");
        return 1;
      }

      ParamFile settings = new ParamFile("", args[0]);
      Crypt crypt = new Crypt(settings["secret"]);
      string cipher = crypt.EncryptToBase64(args[1]);
      Console.WriteLine("encrypted: " + cipher);
      Console.WriteLine("decrypted: " + crypt.DecryptFromBase64(cipher));

      foreach (string field in Util.SplitCSV(args[1]))
        Console.WriteLine("field: " + field);
      return 0;
    }
  }
}
