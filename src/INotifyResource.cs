//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Class
    public interface INotifyResource
    {
        //--{{{ ResourceChanged
        void ResourceChanged(NotifyResourceData data);
        //--}}}
    }
    //--}}}
}
//--}}}
