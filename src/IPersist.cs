//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Class
    public interface IPersist
    {
        //--{{{ RegisterClient
        IServerSession RegisterClient(string name);
        //--}}}
    }
    //--}}}
}
//--}}}
