// Stand-in for Unity's UnityEngine.EventSystems.ExecuteEvents, not Unity itself: sends one UI message to the
// components of a GameObject that implement its handler interface and are active and enabled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        static readonly EventFunction<ISelectHandler> s_Select = (h, e) => h.OnSelect(e);
        static readonly EventFunction<IDeselectHandler> s_Deselect = (h, e) => h.OnDeselect(e);
        static readonly EventFunction<IMoveHandler> s_Move = (h, e) => h.OnMove((AxisEventData)e);
        static readonly EventFunction<ISubmitHandler> s_Submit = (h, e) => h.OnSubmit(e);
        static readonly EventFunction<ICancelHandler> s_Cancel = (h, e) => h.OnCancel(e);
        static readonly EventFunction<IUpdateSelectedHandler> s_UpdateSelected = (h, e) => h.OnUpdateSelected(e);

        public static EventFunction<ISelectHandler> selectHandler { get { return s_Select; } }
        public static EventFunction<IDeselectHandler> deselectHandler { get { return s_Deselect; } }
        public static EventFunction<IMoveHandler> moveHandler { get { return s_Move; } }
        public static EventFunction<ISubmitHandler> submitHandler { get { return s_Submit; } }
        public static EventFunction<ICancelHandler> cancelHandler { get { return s_Cancel; } }
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get { return s_UpdateSelected; } }

        static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (target == null || !target.activeInHierarchy) return list;
            foreach (var c in target.GetComponents<Component>())
            {
                if (!(c is T handler)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                list.Add(handler);
            }
            return list;
        }

        /// <summary>Calls the function on each handler of the target; true when there was one. What a handler throws is
        /// logged and the others still run.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                try { functor(h, eventData); }
                catch (Exception e) { Engine.Report(e); }
            }
            return handlers.Count > 0;
        }
    }
}
