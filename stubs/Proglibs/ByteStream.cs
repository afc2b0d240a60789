// Replacement for the Ixvera.Proglibs.Ipc2 transport library, which can't be had: one buffer with a
// reader and a writer over it.
using System;
using System.IO;

namespace Ixvera.Proglibs.Ipc2
{
  public class ByteStream : IDisposable
  {
    private MemoryStream mBuffer;

    public BinaryReader Reader { get; private set; }
    public BinaryWriter Writer { get; private set; }

    internal ByteStream(int size) : this(new MemoryStream(size))
    {
    }

    /// <summary>
    /// Wraps bytes received from the peer; reading starts at the first byte.
    /// </summary>
    internal ByteStream(byte[] data) : this(new MemoryStream(data))
    {
    }

    private ByteStream(MemoryStream buffer)
    {
      mBuffer = buffer;
      Reader = new BinaryReader(buffer);
      Writer = new BinaryWriter(buffer);
    }

    internal byte[] ToArray()
    {
      return mBuffer.ToArray();
    }

    public void Dispose()
    {
      mBuffer.Dispose();
    }
  }
}
