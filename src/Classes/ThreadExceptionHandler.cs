using System;
using System.Threading;
using Nyx.AppDialogs;

namespace Nyx.Classes
{
	/// <summary>
	/// Shows an unhandled exception to the user instead of ending the program.
	/// </summary>
	public class ThreadExceptionHandler
	{
		public void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("ErrUnhandled"), e.Exception, MessageHandler.EnumMsgType.Error);
		}

		public void Application_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("ErrUnhandled"), e.ExceptionObject as Exception, MessageHandler.EnumMsgType.Error);
		}
	}
}
