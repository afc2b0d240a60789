// Replacement for the Ixvera.Proglibs.Dus assert library, which can't be had: only the members the
// interface library calls. A failed assert or a fatal error throws.
using System;

namespace Ixvera.Proglibs.Dus
{
  public static class Dus
  {
    public static void Assert(bool condition, string message)
    {
      if (!condition)
      {
        throw new InvalidOperationException(message);
      }
    }

    public static void Assert(bool condition, string message, string file, int line, string method)
    {
      if (!condition)
      {
        throw new InvalidOperationException(message + " (" + method + " in " + file + ":" + line + ")");
      }
    }

    public static void Fatal(string message)
    {
      throw new InvalidOperationException(message);
    }
  }
}
