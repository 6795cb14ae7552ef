/*
 * Routes typed events to prioritized callbacks. Callers register a handler under an event enum
 * value with a label and a priority, and emitting that value passes the payload to every handler
 * registered for it, highest priority first. Each payload type has its own EventBusHandlers store
 * keyed by its own event enum, so the overload of On or Emit is picked by the enum type of the
 * first argument. A handler only receives emits that happen after it is registered. If a handler
 * throws, the exception is caught and logged, and the remaining handlers still run.
 */
using PMod.Debug;
using PMod.Recording;
using PMod.Save;
using System;
using System.Collections.Generic;

namespace PMod
{
    public class EventBus : SingletonMonoBehaviour<EventBus>
    {
        /// <summary>
        /// Holds one registered callback; sorting a list of these puts higher priorities first.
        /// </summary>
        private class Handler<T> : IComparable<Handler<T>>
        {
            /// <summary>
            /// Used only in debug and exception log messages, so duplicate labels are allowed.
            /// </summary>
            public string label;
            public int priority;
            public Action<T> action;

            public Handler(string label, Action<T> action, int priority)
            {
                this.label = label;
                this.action = action;
                this.priority = priority;
            }

            public void Call(T payload)
            {
                action(payload);
            }

            public int CompareTo(Handler<T> other)
            {
                // Sort places a before b when this is negative: for a priority 10 and b priority 5
                // it returns 5 - 10 = -5, so a runs first. Equal priorities return 0, and
                // List.Sort is not stable, so their relative order is not guaranteed.
                return other.priority - priority;
            }
        }

        /// <summary>
        /// Stores the handlers for one payload type T, grouped by the event enum value E that
        /// selects them.
        /// </summary>
        private class EventBusHandlers<E, T>
        {
            /// <summary>
            /// An event's list is created on its first registration, and each list is kept sorted
            /// by AddHandler.
            /// </summary>
            private Dictionary<E, List<Handler<T>>> handlers
                = new Dictionary<E, List<Handler<T>>>();

            public void AddHandler(E eventType, string label, int priority, Action<T> action)
            {
                if (!handlers.ContainsKey(eventType))
                {
                    handlers.Add(eventType, new List<Handler<T>>());
                }

                List<Handler<T>> eventHandlers = handlers[eventType];

                eventHandlers.Add(new Handler<T>(label, action, priority));
                // The list is re-sorted on every add, so Emit can iterate in order without
                // sorting.
                eventHandlers.Sort();
            }

            /// <summary>
            /// Matches by delegate equality, so the same method on the same target counts as equal.
            /// Only the first match is removed. Returns false if the event was never registered or
            /// if no handler matches.
            /// </summary>
            public bool RemoveHandler(E eventType, Action<T> action)
            {
                if (!handlers.ContainsKey(eventType))
                {
                    return false;
                }

                List<Handler<T>> eventHandlers = handlers[eventType];

                for (int i = 0; i < eventHandlers.Count; i += 1)
                {
                    if (eventHandlers[i].action == action)
                    {
                        eventHandlers.RemoveAt(i);

                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Runs synchronously on the caller's thread. An event with no registered handlers is
            /// only logged, when logging is on.
            /// </summary>
            public void Emit(E eventType, T payload)
            {
                if (DebugConfig.settings.logModEvents)
                {
                    DebugUtil.DebugLog(string.Format("emitting event: {0}", eventType));
                }

                if (handlers.ContainsKey(eventType))
                {
                    List<Handler<T>> eventHandlers = handlers[eventType];

                    // The list is enumerated directly, so adding or removing a handler for this
                    // same event from inside one of its handlers changes the list mid-loop and
                    // makes the enumerator throw outside the try block.
                    foreach (Handler<T> x in eventHandlers)
                    {
                        if (DebugConfig.settings.logModEvents)
                        {
                            DebugUtil.DebugLog(string.Format("calling handler (priority {0}): {1}", x.priority, x.label));
                        }

                        // Catching per handler keeps one failing handler from stopping the
                        // lower-priority ones after it.
                        try
                        {
                            x.Call(payload);
                        }
                        catch (Exception e)
                        {
                            // Formatting the exception with {0} uses its ToString, which includes
                            // its type, message and stack trace.
                            string logMessage = string.Join("\n", new string[]
                            {
                                "====================================",
                                "uncaught EventBus handler exception:",
                                string.Format("handler label: {0}", x.label),
                                string.Format("event type: {0}", eventType),
                                string.Format("stack trace:\n\n {0}", e),
                                "===================================="
                            });

                            DebugUtil.DebugLog(logMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dummy payload so that payload-free events can reuse the generic EventBusHandlers&lt;E,
        /// T&gt; machinery. VALUE is its only member.
        /// </summary>
        private enum VOID
        {
            VALUE
        }

        /// <summary>
        /// One store per event enum type. Each pairs the enum with the single payload type its
        /// events carry.
        /// </summary>
        private EventBusHandlers<VOID_EVENT, VOID> voidHandlers;
        private EventBusHandlers<STARTS_MOVER_EVENT, StartsMover> startsMoverHandlers;
        private EventBusHandlers<PLANET_CHANGE_EVENT, PlanetChangeEventData> planetChangeHandlers;
        private EventBusHandlers<EARCH_OBJECT_EVENT, EarchObject> earchObjectHandlers;
        private EventBusHandlers<RUN_ID_EVENT, RunID> runIdHandlers;
        private EventBusHandlers<PROP_EVENT, AttachableProp> propHandlers;
        private EventBusHandlers<ANALOG_INPUT_EVENT, AnalogInput> analogInputHandlers;
        private EventBusHandlers<TRIGGER_INPUT_EVENT, TriggerInput> triggerInputHandlers;
        private EventBusHandlers<MOD_OPTIONS_EVENT, ModOptionsSaveData> modOptionsHandlers;
        private EventBusHandlers<PAUSE_MENU_EVENT, PauseMenu> pauseMenuHandlers;
        private EventBusHandlers<STRING_EVENT, StringEventData> stringHandlers;
        private EventBusHandlers<ENV_EVENT, EnvEventData> envHandlers;

        /// <summary>
        /// Every store is created here, so the On and Emit overloads can use their store without a
        /// null check.
        /// </summary>
        public EventBus()
        {
            voidHandlers = new EventBusHandlers<VOID_EVENT, VOID>();
            startsMoverHandlers = new EventBusHandlers<STARTS_MOVER_EVENT, StartsMover>();
            planetChangeHandlers = new EventBusHandlers<PLANET_CHANGE_EVENT, PlanetChangeEventData>();
            earchObjectHandlers = new EventBusHandlers<EARCH_OBJECT_EVENT, EarchObject>();
            runIdHandlers = new EventBusHandlers<RUN_ID_EVENT, RunID>();
            propHandlers = new EventBusHandlers<PROP_EVENT, AttachableProp>();
            analogInputHandlers = new EventBusHandlers<ANALOG_INPUT_EVENT, AnalogInput>();
            triggerInputHandlers = new EventBusHandlers<TRIGGER_INPUT_EVENT, TriggerInput>();
            modOptionsHandlers = new EventBusHandlers<MOD_OPTIONS_EVENT, ModOptionsSaveData>();
            pauseMenuHandlers = new EventBusHandlers<PAUSE_MENU_EVENT, PauseMenu>();
            stringHandlers = new EventBusHandlers<STRING_EVENT, StringEventData>();
            envHandlers = new EventBusHandlers<ENV_EVENT, EnvEventData>();
        }

        public void Emit(VOID_EVENT eventType)
        {
            // Supplies the placeholder value, because void handlers ignore the payload.
            voidHandlers.Emit(eventType, VOID.VALUE);
        }

        public void On(VOID_EVENT eventType, string label, int priority, Action handler)
        {
            // Wraps the parameterless handler in a lambda that drops the placeholder argument. The
            // stored delegate is therefore the lambda, not the handler passed in.
            voidHandlers.AddHandler(eventType, label, priority, (VOID v) => handler());
        }

        /// <summary>
        /// Each typed pair of overloads below forwards to its own store. The payload is passed
        /// unchanged, so a null payload reaches every handler as null.
        /// </summary>
        public void Emit(STARTS_MOVER_EVENT eventType, StartsMover payload)
        {
            startsMoverHandlers.Emit(eventType, payload);
        }

        /// <summary>
        /// The priority is compared against other handlers of the same event only. Handlers of
        /// other events or payload types are stored separately and never ordered against this one.
        /// </summary>
        public void On(STARTS_MOVER_EVENT eventType, string label, int priority, Action<StartsMover> handler)
        {
            startsMoverHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(PLANET_CHANGE_EVENT eventType, PlanetChangeEventData payload)
        {
            planetChangeHandlers.Emit(eventType, payload);
        }

        public void On(PLANET_CHANGE_EVENT eventType, string label, int priority, Action<PlanetChangeEventData> handler)
        {
            planetChangeHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(EARCH_OBJECT_EVENT eventType, EarchObject payload)
        {
            earchObjectHandlers.Emit(eventType, payload);
        }

        public void On(EARCH_OBJECT_EVENT eventType, string label, int priority, Action<EarchObject> handler)
        {
            earchObjectHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(RUN_ID_EVENT eventType, RunID payload)
        {
            runIdHandlers.Emit(eventType, payload);
        }

        public void On(RUN_ID_EVENT eventType, string label, int priority, Action<RunID> handler)
        {
            runIdHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(PROP_EVENT eventType, AttachableProp payload)
        {
            propHandlers.Emit(eventType, payload);
        }

        public void On(PROP_EVENT eventType, string label, int priority, Action<AttachableProp> handler)
        {
            propHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(ANALOG_INPUT_EVENT eventType, AnalogInput payload)
        {
            analogInputHandlers.Emit(eventType, payload);
        }

        public void On(ANALOG_INPUT_EVENT eventType, string label, int priority, Action<AnalogInput> handler)
        {
            analogInputHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(TRIGGER_INPUT_EVENT eventType, TriggerInput payload)
        {
            triggerInputHandlers.Emit(eventType, payload);
        }

        public void On(TRIGGER_INPUT_EVENT eventType, string label, int priority, Action<TriggerInput> handler)
        {
            triggerInputHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(MOD_OPTIONS_EVENT eventType, ModOptionsSaveData payload)
        {
            modOptionsHandlers.Emit(eventType, payload);
        }

        public void On(MOD_OPTIONS_EVENT eventType, string label, int priority, Action<ModOptionsSaveData> handler)
        {
            modOptionsHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(PAUSE_MENU_EVENT eventType, PauseMenu payload)
        {
            pauseMenuHandlers.Emit(eventType, payload);
        }

        public void On(PAUSE_MENU_EVENT eventType, string label, int priority, Action<PauseMenu> handler)
        {
            pauseMenuHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(STRING_EVENT eventType, StringEventData payload)
        {
            stringHandlers.Emit(eventType, payload);
        }

        public void On(STRING_EVENT eventType, string label, int priority, Action<StringEventData> handler)
        {
            stringHandlers.AddHandler(eventType, label, priority, handler);
        }

        public void Emit(ENV_EVENT eventType, EnvEventData payload)
        {
            envHandlers.Emit(eventType, payload);
        }

        /// <summary>
        /// Registrations are never deduplicated: calling On twice with the same handler makes it
        /// run twice per emit.
        /// </summary>
        public void On(ENV_EVENT eventType, string label, int priority, Action<EnvEventData> handler)
        {
            envHandlers.AddHandler(eventType, label, priority, handler);
        }
    }
}
