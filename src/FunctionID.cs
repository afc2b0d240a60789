//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Enumeration
    public enum FunctionID
        //--{{{ Members
        {
            /// <summary>
            /// Members have implicit values from 0 in declaration order, so PERSIST__CONNECT is 0
            /// and PERSIST_REGISTER_CLIENT is 3. Inserting, removing or reordering any member
            /// renumbers every member after it.
            /// </summary>
            PERSIST__CONNECT,
            /// <summary>
            /// Every prefix block carries a __REMOVE_REF and __ADD_REF pair. Here the pair follows
            /// PERSIST__CONNECT, while in the other blocks it opens the block.
            /// </summary>
            PERSIST__REMOVE_REF,
            PERSIST__ADD_REF,
            PERSIST_REGISTER_CLIENT,
            /// <summary>
            /// SERVERSESSION__REMOVE_REF is 4. The methods after the pair follow the member order
            /// of IServerSession, from UnregisterClient through CreateResource.
            /// </summary>
            SERVERSESSION__REMOVE_REF,
            SERVERSESSION__ADD_REF,
            SERVERSESSION_UNREGISTER_CLIENT,
            SERVERSESSION_GET_ROOT,
            SERVERSESSION_GET_RESOURCE_BY_PATH,
            SERVERSESSION_GET_RESOURCE_BY_UNIQUE_IDENTIFIER,
            SERVERSESSION_GET_STRING_ATTRIBUTE_BY_PATH,
            SERVERSESSION_SET_STRING_ATTRIBUTE_BY_PATH,
            SERVERSESSION_GET_STRING_ATTRIBUTE_BY_PATH_UNCONVERTED,
            SERVERSESSION_SET_STRING_ATTRIBUTE_BY_PATH_UNCONVERTED,
            SERVERSESSION_CREATE_BACKUP_FILE,
            SERVERSESSION_CREATE_RESOURCE,
            /// <summary>
            /// RESOURCE__REMOVE_REF is 16. The entries after the pair match IResource member for
            /// member and in the same order, from GetResourceId at 18 to
            /// DeprecatedForceAttributeChangedForEngineInformationOnly at 69.
            /// </summary>
            RESOURCE__REMOVE_REF,
            RESOURCE__ADD_REF,
            RESOURCE_GET_RESOURCE_ID,
            RESOURCE_GET_RESOURCE_PATH,
            RESOURCE_GET_NOF_CHILD_RESOURCES,
            RESOURCE_CREATE_CHILD_RESOURCE,
            RESOURCE_ADD_CHILD_RESOURCE,
            RESOURCE_REPLACE_CHILD_RESOURCE,
            RESOURCE_REMOVE_CHILD_RESOURCE,
            RESOURCE_REMOVE_CHILD_RESOURCE_BY_ATTRIBUTE_VALUE,
            RESOURCE_REMOVE_ALL_CHILD_RESOURCES,
            RESOURCE_HAS_PARENT_RESOURCE,
            RESOURCE_GET_PARENT_RESOURCE,
            RESOURCE_HAS_CHILD_RESOURCE,
            RESOURCE_GET_CHILD_RESOURCE,
            RESOURCE_GET_CHILD_RESOURCE_BY_PATH,
            RESOURCE_GET_CHILD_RESOURCE_BY_ATTRIBUTE_VALUE,
            RESOURCE_GET_CHILD_RESOURCE_BY_UNCONVERTED_ATTRIBUTE_VALUE,
            RESOURCE_GET_FIRST_CHILD_RESOURCE,
            RESOURCE_GET_NEXT_CHILD_RESOURCE,
            RESOURCE_GET_ALL_CHILD_RESOURCES,
            RESOURCE_TRIGGER_RESOURCE_UPDATED_NOTIFICATION,
            /// <summary>
            /// Subscribe and unsubscribe entries alternate, one pair per notification kind, in the
            /// order in which the IResource subscription methods are declared.
            /// </summary>
            RESOURCE_SUBSCRIBE_ATTRIBUTE_CHANGED,
            RESOURCE_UNSUBSCRIBE_ATTRIBUTE_CHANGED,
            RESOURCE_SUBSCRIBE_RESOURCE_ADDED,
            RESOURCE_UNSUBSCRIBE_RESOURCE_ADDED,
            RESOURCE_SUBSCRIBE_RESOURCE_REMOVED,
            RESOURCE_UNSUBSCRIBE_RESOURCE_REMOVED,
            RESOURCE_SUBSCRIBE_RESOURCE_REPLACED,
            RESOURCE_UNSUBSCRIBE_RESOURCE_REPLACED,
            RESOURCE_SUBSCRIBE_RESOURCE_UPDATED,
            RESOURCE_UNSUBSCRIBE_RESOURCE_UPDATED,
            RESOURCE_CREATE_ATTRIBUTE,
            RESOURCE_DELETE_ATTRIBUTE,
            RESOURCE_HAS_ATTRIBUTE,
            RESOURCE_GET_STRING_ATTRIBUTE_BY_PATH,
            RESOURCE_GET_STRING_ATTRIBUTE,
            RESOURCE_GET_STRING_ATTRIBUTE_SECRET,
            RESOURCE_GET_STRING_ATTRIBUTE_UNCONVERTED,
            RESOURCE_GET_INT_ATTRIBUTE,
            RESOURCE_GET_BOOLEAN_ATTRIBUTE,
            /// <summary>
            /// The setters repeat the getter sequence String, Secret, Unconverted, Int, Boolean,
            /// with the deprecated int setter after them.
            /// </summary>
            RESOURCE_SET_STRING_ATTRIBUTE,
            RESOURCE_SET_STRING_ATTRIBUTE_SECRET,
            RESOURCE_SET_STRING_ATTRIBUTE_UNCONVERTED,
            RESOURCE_SET_INT_ATTRIBUTE,
            RESOURCE_SET_BOOLEAN_ATTRIBUTE,
            RESOURCE_DEPRECATED_SET_INT_ATTRIBUTE,
            RESOURCE_GET_MULTIPLE_ATTRIBUTE,
            RESOURCE_GET_ALL_ATTRIBUTES,
            RESOURCE_GET_MULTIPLE_ATTRIBUTE_BY_PATH,
            RESOURCE_SET_MULTIPLE_ATTRIBUTE,
            RESOURCE_SET_MULTIPLE_ATTRIBUTE_BY_PATH,
            RESOURCE_GET_UNIQUE_IDENTIFIER,
            RESOURCE_DEPRECATED_FORCE_ATTRIBUTE_CHANGED_FOR_ENGINE_INFORMATION_ONLY,
            /// <summary>
            /// The three callback blocks follow: NOTIFYRESOURCE at 70, NOTIFYATTRIBUTE at 73 and
            /// SERVEROPERATIONMONITOR at 76. Each has one method, matching INotifyResource,
            /// INotifyAttribute and IServerOperationMonitor.
            /// </summary>
            NOTIFYRESOURCE__REMOVE_REF,
            NOTIFYRESOURCE__ADD_REF,
            NOTIFYRESOURCE_RESOURCE_CHANGED,
            NOTIFYATTRIBUTE__REMOVE_REF,
            NOTIFYATTRIBUTE__ADD_REF,
            NOTIFYATTRIBUTE_ATTRIBUTE_CHANGED,
            SERVEROPERATIONMONITOR__REMOVE_REF,
            SERVEROPERATIONMONITOR__ADD_REF,
            /// <summary>
            /// SERVEROPERATIONMONITOR_BACKUP_CREATED is the last member, with value 78, giving 79
            /// members in total.
            /// </summary>
            SERVEROPERATIONMONITOR_BACKUP_CREATED,
        }
        //--}}}
    //--}}}
}
//--}}}
