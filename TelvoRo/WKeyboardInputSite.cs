using System.CodeDom.Compiler;
using System.Resources;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;

public class WKeyboardInputSite : IKeyboardInputSite
{
#region IKeyboardInputSite

	private IKeyboardInputSink m_Sink;
	private bool m_LastTabStopReached;

	public WKeyboardInputSite()
	{
		m_Sink = null;
		m_LastTabStopReached = false;
	}

	/// <summary>
	/// Marshalled as a one-byte bool so native callers reading the return see 0 or 1.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool OnNoMoreTabStops(TraversalRequest request)
	{
		// *** Keyboard Hack ***

		// If we were Dialog and we pressed SHIFT+TAB while current HwndSource was the last tabstop
		// of the WPF window, let Windows framework moved us to the last tab stop of Dialog page.

		if (request.FocusNavigationDirection == FocusNavigationDirection.Previous)
		{
			// Returning false on backward traversal leaves focus movement to Windows, so Shift+Tab
			// reaches the dialog's last tab stop.
			return false;
		}

		// If we were Dialog and we pressed TAB while current HwndSource was the last tabstop
		// of the WPF window, record it to let the Dialog moved the focus to first tabitem.

		m_LastTabStopReached = true;

		// True tells the host the forward move was handled here; the dialog must read
		// LastTabStopReached to move focus to its first item.
		return true;
	}

	public virtual void Unregister() { }

	/// <summary>
	/// Always null from this class, since nothing assigns the sink; subclasses may override.
	/// </summary>
	public virtual IKeyboardInputSink Sink { get { return m_Sink; } }

	/// <summary>
	/// Stays true after a forward exit until a caller sets it false, so the reader must reset it.
	/// </summary>
	public bool LastTabStopReached
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return m_LastTabStopReached; }
		[param: MarshalAs(UnmanagedType.U1)]
		set { m_LastTabStopReached = value; }
	}

#endregion
}
