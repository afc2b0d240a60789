//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Class
    public interface IServerSession
    {
        //--{{{ UnregisterClient
        void UnregisterClient();
        //--}}}
        //--{{{ GetRoot
        IResource GetRoot();
        //--}}}
        //--{{{ GetResourceByPath
        IResource GetResourceByPath(string resourcePath, out bool success);
        //--}}}
        //--{{{ GetResourceByUniqueIdentifier
        IResource GetResourceByUniqueIdentifier(int uniqueId, out bool success);
        //--}}}
        //--{{{ GetStringAttributeByPath
        string GetStringAttributeByPath(string idPath, out bool success);
        //--}}}
        //--{{{ SetStringAttributeByPath
        bool SetStringAttributeByPath(string idPath, string attrValue);
        //--}}}
        //--{{{ GetStringAttributeByPathUnconverted
        string GetStringAttributeByPathUnconverted(string idPath, out bool success);
        //--}}}
        //--{{{ SetStringAttributeByPathUnconverted
        bool SetStringAttributeByPathUnconverted(string idPath, string attrValue);
        //--}}}
        //--{{{ CreateBackupFile
        void CreateBackupFile(string filename, IServerOperationMonitor resultMonitor);
        //--}}}
        //--{{{ CreateResource
        IResource CreateResource(
            int id,
            ResourceProperties properties,
            out bool success);
        //--}}}
    }
    //--}}}
}
//--}}}
