/*
 * Tracks nesting depth for paired TraceIn and TraceOut calls, each of which reads the calling
 * method from the stack and passes "+Class->Method" or "-Class->Method" to ShowData. Calls must be
 * paired so the depth returns to zero.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace ZALVAREN.ProjectWizzardPW5
{
	public static class clsDebug
	{
		private static int m_StackDepth;

		static clsDebug()
		{
			m_StackDepth = 0;
		}

		private static void ShowData(string msg)
		{
			for (int i = 0; i < m_StackDepth; i++)
			{
			}
		}

		public static void TraceIn()
		{
			try
			{
				// Frame 1 is the method that called TraceIn; any exception is swallowed so that
				// tracing never reaches the caller.
				System.Diagnostics.StackFrame oStackFrame = new System.Diagnostics.StackFrame(1);
				System.Reflection.MethodBase meth = oStackFrame.GetMethod();
				ShowData("+" + meth.ReflectedType.Name + "->" + meth.Name);
				m_StackDepth++;
			}
			catch (System.Exception)
			{
			}
		}

		public static void TraceOut()
		{
			try
			{
				// Decrements before building the message, so a matched in/out pair sees the same
				// depth.
				m_StackDepth--;
				System.Diagnostics.StackFrame oStackFrame = new System.Diagnostics.StackFrame(1);
				MethodBase Meth = oStackFrame.GetMethod();
				ShowData("-" + Meth.ReflectedType.Name + "->" + Meth.Name);
			}
			catch (System.Exception)
			{
			}
		}

		public static void Trace(string msg)
		{
			ShowData(msg);
		}
	}
}
