//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Class
    public interface IServerOperationMonitor
    {
        //--{{{ BackupCreated
        void BackupCreated(bool success);
        //--}}}
    }
    //--}}}
}
//--}}}
