/*
 * Computes a file's SHA-1 hash and byte length. The hash is uppercase hex without dashes, so bytes
 * 0A FF give "0AFF". A missing file yields the text "file not found" and length 0 instead of an
 * exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Common.Helpers
{
  public static class HashCodeHelper
  {
    public static void FindSha1HashCodeForFile(string localFileName, out string hash, out long length)
    {
      if (File.Exists(localFileName))
      {
        using (FileStream fs = File.OpenRead(localFileName))
        {
          length = fs.Length;
          var hashValue = SHA1.Create().ComputeHash(fs);
          hash = BitConverter.ToString(hashValue).Replace("-", "").ToUpper();
        }
      }
      else
      {
        hash = "file not found";
        length = 0;
      }
    }
  }
}
