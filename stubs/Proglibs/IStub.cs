// Replacement for the Ixvera.Proglibs.Ipc2 transport library, which can't be had: what every stub
// implements.
namespace Ixvera.Proglibs.Ipc2
{
  public interface IStub
  {
    int Id { get; }
    object Instance { get; }
    bool LogCall(int methodId);

    /// <summary>
    /// Runs one request, whose stub id has already been read, and returns the reply.
    /// </summary>
    ByteStream Receive(ByteStream data, ConnectionHandler ch);
    void IncreaseReferenceCount();

    /// <summary>
    /// Returns the count that is left.
    /// </summary>
    int DecreaseReferenceCount(int amount);
  }
}
