/*
 * Helpers for tracing calls. TraceIn and TraceOut read the calling method from the stack frame one
 * level up and format "+Type->Method" or "-Type->Method" for ShowData, adjusting a nesting depth
 * counter. Trace passes a free-form message through unchanged.
 */
using System;
using System.Diagnostics;

namespace ZALVAREN.ProjectWizzardPW6
{
    public static class clsDebug
    {
        /// <summary>
        /// TraceIn increments the counter after its message and TraceOut decrements it before its
        /// message, so each matched pair restores the prior depth.
        /// </summary>
        static int m_StackDepth;

        static clsDebug()
        {
            m_StackDepth = 0;
        }
        static void ShowData(string msg)
        {
        }
        public static void TraceIn()
        {
            try
            {
                // Frame 1 is the method that called TraceIn, not TraceIn itself. Any exception is
                // swallowed so tracing does not fail the caller.
                var st = new StackFrame(1);
                var mi = st.GetMethod();
                ShowData("+" + mi.ReflectedType.Name + "->" + mi.Name);
                m_StackDepth++;
            }
            catch (Exception)
            {
            }
        }
        public static void TraceOut()
        {
            try
            {
                m_StackDepth--;
                var st = new StackFrame(1);
                var mi = st.GetMethod();
                ShowData("-" + mi.ReflectedType.Name + "->" + mi.Name);
            }
            catch (Exception)
            {
            }
        }
        public static void Trace(string msg)
        {
            ShowData(msg);
        }
    }
}
