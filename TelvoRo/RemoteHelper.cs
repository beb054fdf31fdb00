/*
 * Wraps one native pointer in a serializable class. The constructor stores the pointer in the
 * public remotingData field, which callers can read or overwrite.
 */
using System;
using System.CodeDom.Compiler;
using System.Resources;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Interop;

using System.Windows.Controls;
using System.Windows.Markup;



#region class RemoteHelper
[Serializable()]
class RemoteHelper
{
	/// <summary>
	/// Ctor
	/// </summary>
	/// <param name="ptr">remoting data</param>
	public RemoteHelper(System.IntPtr ptr)
	{
		this.remotingData = ptr;
	}

	//public variables
	public System.IntPtr remotingData;
}
#endregion
