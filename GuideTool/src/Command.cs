/*
 * Binds a named action to handler methods found by reflection on a target object and keeps a
 * shared enabled, checked and text state. The constructor looks up a public "On"+name method for
 * clicks and an "OnUpdate"+name method for updates, as the callback flags ask. Execute and
 * ProcessUpdates call those handlers and pass this Command, so a handler can change Enabled,
 * Checked or Text on it. Each such change is pushed to every executor, so all bound items show the
 * same state.
 */
using System;
using System.Reflection;

namespace GuideTool {
    public class Command {
        public delegate void UpdateDelegate(Command cmd);
        public delegate void ExecuteDelegate(Command cmd);

        private CommandExecutor[]       m_executors;
        private string                  m_name;
        protected bool                  m_bEnabled;
        protected bool                  m_bChecked;
        protected string                m_text;
        protected object                m_reflectedClass;
        protected UpdateDelegate        m_delegateUpdate;
        protected ExecuteDelegate       m_delegateExecute;
        protected CommandManager.CallbackType m_callbacks;

        /// <summary>
        /// The fields are assigned before IsClick and IsUpdate are read, because both test
        /// m_callbacks. For the name "Save" the methods looked for are OnSave and OnUpdateSave. A
        /// method whose signature does not match the delegate makes CreateDelegate throw an
        /// ArgumentException.
        /// </summary>
        public Command(string name, object reflectedClass, CommandExecutor[] executors, CommandManager.CallbackType callbacks) {
            m_executors = executors;
            m_name = name;
            m_reflectedClass = reflectedClass;
            m_callbacks = callbacks;

            if (IsClick) {
                MethodInfo clickMethodInfo = m_reflectedClass.GetType().GetMethod("On" + name);

                if (clickMethodInfo != null) {
                    m_delegateExecute = (ExecuteDelegate) Delegate.CreateDelegate(typeof(ExecuteDelegate), reflectedClass, clickMethodInfo);
                }
                else {
                    // With no matching method the delegate stays null, and Execute does nothing.
                    m_delegateExecute = null;
                }
            }

            if (IsUpdate) {
                MethodInfo updateMethodInfo = m_reflectedClass.GetType().GetMethod("OnUpdate" + name);

                if (updateMethodInfo != null) {
                    m_delegateUpdate = (UpdateDelegate)Delegate.CreateDelegate(typeof(UpdateDelegate), reflectedClass, updateMethodInfo);
                }
                else {
                    m_delegateUpdate = null;
                }
            }
        }

        public void Execute() {
            if (m_delegateExecute != null) {
                m_delegateExecute.Invoke(this);
            }
        }

        /// <summary>
        /// Runs the update handler if one was found, and does nothing otherwise.
        /// </summary>
        public void ProcessUpdates() {
            if (m_delegateUpdate != null) {
                m_delegateUpdate.Invoke(this);
            }
        }

        public bool IsClick {
            get {
                // The callback flags can be combined, so one command can be both click and update.
                return (m_callbacks & CommandManager.CallbackType.OnClick) != 0;
            }
        }

        public bool IsUpdate {
            get {
                return (m_callbacks & CommandManager.CallbackType.OnUpdate) != 0;
            }
        }

        /// <summary>
        /// The getter returns only the stored value, not what the bound items currently show.
        /// </summary>
        public bool Enabled {
            get {
                return m_bEnabled;
            }
            set {
                m_bEnabled = value;
                // The value is stored first and then forwarded to each executor in array order.
                foreach (CommandExecutor executor in m_executors) {
                    executor.Enable(m_bEnabled);
                }
            }
        }

        public bool Checked {
            get {
                return m_bChecked;
            }
            set {
                m_bChecked = value;
                foreach (CommandExecutor executor in m_executors) {
                    executor.Check(m_bChecked);
                }
            }
        }

        public string Text {
            get {
                return m_text;
            }
            set {
                m_text = value;
                foreach (CommandExecutor executor in m_executors) {
                    executor.SetText(m_text);
                }
            }
        }
    }
}
