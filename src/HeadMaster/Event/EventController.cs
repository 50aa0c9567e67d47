/*
 * Defines two registries that share the same Reset, Init from a Hashtable and Pack to a Hashtable
 * cycle: one maps names to event triggers, the other maps names to handlers and also allocates,
 * frees, appends and removes EventInfo objects.
 */
using System.Collections;

namespace HeadMaster.Event
{
    //事件管理
    public interface IEventProducer
    {
        void Reset();

        void Init(Hashtable table);
        Hashtable Pack();

        EventTrigger GetEventTrigger(string name);
        void RegisterTrigger(string name, EventTrigger trigger);
        void UnRegisterTrigger(string name);
    }

    //事件分配
    public interface IEventManager
    {
        void Reset();

        void Init(Hashtable table);
        Hashtable Pack();

        EventInfo AllocEvent();
        void DeallocEvent(EventInfo info);

        void AppendEvent(EventInfo info);
        EventInfo RemoveEvent();

        EventHandler GetEventHandler(string name);
        void RegisterHandler(string name, EventHandler handler);
        void UnRegisterHandler(string name);
    }
}
