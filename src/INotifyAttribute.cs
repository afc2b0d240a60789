//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Class
    public interface INotifyAttribute
    {
        //--{{{ AttributeChanged
        void AttributeChanged(NotifyAttributeData data);
        //--}}}
    }
    //--}}}
}
//--}}}
