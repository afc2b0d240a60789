// Replacement for the Ixvera.Proglibs.Ipc2 transport library, which can't be had: what every proxy
// implements.
namespace Ixvera.Proglibs.Ipc2
{
  public interface IProxy
  {
    /// <summary>
    /// Sends the references this proxy stands for to its stub and drops the proxy from its table.
    /// </summary>
    void ReleaseReferences();
    void IncreaseReferenceCount();
    ConnectionHandler GetConnectionHandler();
  }
}
