using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace DordeVo {
    /// <summary>
    /// Runs the methods of a component named after its states: ChangeState calls {old}_Exit and
    /// {new}_Enter, and every frame's Update and the object's OnTriggerStay reach
    /// {State}_Update and {State}_OnTriggerStay. Methods the component lacks are skipped.
    /// </summary>
    public class StateMachine<T> where T : struct {
        MonoBehaviour component;
        bool entered;

        public T State { get; private set; }

        public static StateMachine<T> Initialize (MonoBehaviour component) {
            var fsm = new StateMachine<T> { component = component };
            var runner = component.gameObject.AddComponent<StateMachineRunner>();
            runner.update = () => fsm.Call("Update");
            runner.triggerStay = col => fsm.Call("OnTriggerStay", col);
            return fsm;
        }

        public void ChangeState (T state) {
            // A change to the current state does nothing.
            if (entered && EqualityComparer<T>.Default.Equals(State, state)) return;

            Call("Exit");
            State = state;
            entered = true;
            Call("Enter");
        }

        void Call (string step, params object[] args) {
            if (!entered) return;

            MethodInfo method = component.GetType().GetMethod(State + "_" + step,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) {
                method.Invoke(component, args);
            }
        }
    }

    /// <summary>
    /// Added by StateMachine.Initialize to hand the frame's Update and OnTriggerStay to a machine.
    /// </summary>
    public class StateMachineRunner : MonoBehaviour {
        public Action update;
        public Action<Collider> triggerStay;

        void Update () {
            update();
        }

        void OnTriggerStay (Collider col) {
            triggerStay(col);
        }
    }
}
