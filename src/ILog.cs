/*
 * Declares line-based logging: write a blank line, a plain string, or a format string with
 * arguments.
 */
using System;

namespace InstallVerification
{
    public interface ILog
    {
        void WriteLine();
        void WriteLine(String str);
        void WriteLine(String text, params object[] args);
    }
}
