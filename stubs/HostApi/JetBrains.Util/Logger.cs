// Stand-in for the host's API: JetBrains.Util logging, written from the plug-in's calls.
using System;

namespace JetBrains.Util
{
  public static class Logger
  {
    /// <summary>
    /// Writes the exception to the host's log (standard error) and goes on.
    /// </summary>
    public static void LogExceptionSilently(Exception e)
    {
      Console.Error.WriteLine("[log] " + e);
    }
  }
}
