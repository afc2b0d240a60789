//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
    using System.Collections.Generic;
//--}}}

    //--{{{ Class
    public interface IResource
    {
        //--{{{ GetResourceId
        int GetResourceId();
        //--}}}
        //--{{{ GetResourcePath
        string GetResourcePath();
        //--}}}
        //--{{{ GetNofChildResources
        int GetNofChildResources();
        //--}}}
        //--{{{ CreateChildResource
        IResource CreateChildResource(
            int id,
            ResourceProperties properties,
            out bool success);
        //--}}}
        //--{{{ AddChildResource
        bool AddChildResource(IResource newResource);
        //--}}}
        //--{{{ ReplaceChildResource
        bool ReplaceChildResource(IResource orgResource, IResource newResource);
        //--}}}
        //--{{{ RemoveChildResource
        bool RemoveChildResource(IResource resourceToDelete);
        //--}}}
        //--{{{ RemoveChildResourceByAttributeValue
        bool RemoveChildResourceByAttributeValue(int id, string value);
        //--}}}
        //--{{{ RemoveAllChildResources
        void RemoveAllChildResources();
        //--}}}
        //--{{{ HasParentResource
        bool HasParentResource();
        //--}}}
        //--{{{ GetParentResource
        IResource GetParentResource(out bool success);
        //--}}}
        //--{{{ HasChildResource
        bool HasChildResource(int id);
        //--}}}
        //--{{{ GetChildResource
        IResource GetChildResource(int id);
        //--}}}
        //--{{{ GetChildResourceByPath
        IResource GetChildResourceByPath(string path, out bool success);
        //--}}}
        //--{{{ GetChildResourceByAttributeValue
        IResource GetChildResourceByAttributeValue(
            int id,
            string value,
            out bool success);
        //--}}}
        //--{{{ GetChildResourceByUnconvertedAttributeValue
        IResource GetChildResourceByUnconvertedAttributeValue(
            int id,
            string value,
            out bool success);
        //--}}}
        //--{{{ GetFirstChildResource
        IResource GetFirstChildResource(out bool success);
        //--}}}
        //--{{{ GetNextChildResource
        IResource GetNextChildResource(IResource current, out bool success);
        //--}}}
        //--{{{ GetAllChildResources
        List<IResource> GetAllChildResources();
        //--}}}
        //--{{{ TriggerResourceUpdatedNotification
        void TriggerResourceUpdatedNotification();
        //--}}}
        //--{{{ SubscribeAttributeChanged
        void SubscribeAttributeChanged(INotifyAttribute notifyHandler);
        //--}}}
        //--{{{ UnsubscribeAttributeChanged
        void UnsubscribeAttributeChanged(INotifyAttribute notifyHandler);
        //--}}}
        //--{{{ SubscribeResourceAdded
        void SubscribeResourceAdded(INotifyResource notifyHandler);
        //--}}}
        //--{{{ UnsubscribeResourceAdded
        void UnsubscribeResourceAdded(INotifyResource notifyHandler);
        //--}}}
        //--{{{ SubscribeResourceRemoved
        void SubscribeResourceRemoved(INotifyResource notifyHandler);
        //--}}}
        //--{{{ UnsubscribeResourceRemoved
        void UnsubscribeResourceRemoved(INotifyResource notifyHandler);
        //--}}}
        //--{{{ SubscribeResourceReplaced
        void SubscribeResourceReplaced(INotifyResource notifyHandler);
        //--}}}
        //--{{{ UnsubscribeResourceReplaced
        void UnsubscribeResourceReplaced(INotifyResource notifyHandler);
        //--}}}
        //--{{{ SubscribeResourceUpdated
        void SubscribeResourceUpdated(INotifyResource notifyHandler);
        //--}}}
        //--{{{ UnsubscribeResourceUpdated
        void UnsubscribeResourceUpdated(INotifyResource notifyHandler);
        //--}}}
        //--{{{ CreateAttribute
        bool CreateAttribute(AttributeItem attrItem);
        //--}}}
        //--{{{ DeleteAttribute
        bool DeleteAttribute(int id);
        //--}}}
        //--{{{ HasAttribute
        bool HasAttribute(int id);
        //--}}}
        //--{{{ GetStringAttributeByPath
        string GetStringAttributeByPath(string idPath, out bool success);
        //--}}}
        //--{{{ GetStringAttribute
        string GetStringAttribute(int id);
        //--}}}
        //--{{{ GetStringAttributeSecret
        string GetStringAttributeSecret(int id);
        //--}}}
        //--{{{ GetStringAttributeUnconverted
        string GetStringAttributeUnconverted(int id, out bool success);
        //--}}}
        //--{{{ GetIntAttribute
        int GetIntAttribute(int id);
        //--}}}
        //--{{{ GetBooleanAttribute
        bool GetBooleanAttribute(int id);
        //--}}}
        //--{{{ SetStringAttribute
        bool SetStringAttribute(int id, string value);
        //--}}}
        //--{{{ SetStringAttributeSecret
        bool SetStringAttributeSecret(int id, string value);
        //--}}}
        //--{{{ SetStringAttributeUnconverted
        bool SetStringAttributeUnconverted(int id, string value);
        //--}}}
        //--{{{ SetIntAttribute
        bool SetIntAttribute(int id, int value);
        //--}}}
        //--{{{ SetBooleanAttribute
        bool SetBooleanAttribute(int id, bool value);
        //--}}}
        //--{{{ DeprecatedSetIntAttribute
        bool DeprecatedSetIntAttribute(int id, int value);
        //--}}}
        //--{{{ GetMultipleAttribute
        bool GetMultipleAttribute(
            List<int> ids,
            out List<AttributeItem> attrValues);
        //--}}}
        //--{{{ GetAllAttributes
        List<AttributeItem> GetAllAttributes(bool convert);
        //--}}}
        //--{{{ GetMultipleAttributeByPath
        bool GetMultipleAttributeByPath(
            List<string> paths,
            out List<AttributeItem> attrValues);
        //--}}}
        //--{{{ SetMultipleAttribute
        bool SetMultipleAttribute(List<AttributeItem> items);
        //--}}}
        //--{{{ SetMultipleAttributeByPath
        bool SetMultipleAttributeByPath(List<AttributeItemByPath> items);
        //--}}}
        //--{{{ GetUniqueIdentifier
        int GetUniqueIdentifier();
        //--}}}
        //--{{{ DeprecatedForceAttributeChangedForEngineInformationOnly
        void DeprecatedForceAttributeChangedForEngineInformationOnly(int id);
        //--}}}
    }
    //--}}}
}
//--}}}
