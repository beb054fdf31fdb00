/*
 * Declares Trays, which holds a private unmanaged pointer to PeldavelTray.WTrays. The unsafe field
 * requires the project to allow unsafe code.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Interop;

#pragma warning disable 1591

namespace TelvoRo
{
  public class Trays
  {
    private unsafe PeldavelTray.WTrays* m_pTrays;
  }
}
