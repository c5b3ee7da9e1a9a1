/*
 * Thrown to quit; App's handler leaves it unhandled, which ends the app.
 */
using System;

namespace ImageShaker
{
    /// <summary>
    /// 用于退出程序的异常
    /// </summary>
    public class ExitException : Exception
    {
        public ExitException()
        {
        }
    }
}
