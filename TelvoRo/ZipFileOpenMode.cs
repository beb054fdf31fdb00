/*
 * Names the zip open mode. ReadOnly, being 0, is the default.
 */
using System.Security;

#pragma warning disable 1591 // Disable missing xml doc tag warning

namespace TelvoRo
{
  public enum ZipFileOpenMode
  {
    ReadOnly,
    ReadWrite
  }
}
