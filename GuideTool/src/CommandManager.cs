/*
 * Keeps every command added through AddCommand and, each time the WinForms message loop goes idle,
 * asks each one to refresh its state, so UI items follow their commands without explicit update
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GuideTool {
    /// <summary>
    /// Binds named commands to UI items and runs every command's updates whenever the application
    /// becomes idle.
    /// </summary>
    public class CommandManager {
        /// <summary>
        /// The values are flags and combine, so OnClick | OnUpdate is 3 and asks for both
        /// callbacks.
        /// </summary>
        [Flags]
        public enum CallbackType {
            OnClick = 1,
            OnUpdate = 2,
        }

        private List<Command> m_commands;

        public CommandManager() {
            m_commands = new List<Command>();
            Application.Idle += new EventHandler(OnApplicationIdle);
        }

        public Command AddCommand(string name, object reflectedClass, object item, CallbackType callbacks) {
            GenericCommandExecutor executor = new GenericCommandExecutor();
            Command cmd = new Command(name, reflectedClass, new CommandExecutor[] { executor }, callbacks);
            executor.Bind(item, cmd);
            m_commands.Add(cmd);
            return cmd;
        }

        private void OnApplicationIdle(object sender, EventArgs e) {
            // Commands are processed in the order they were added, on the UI thread that raised
            // Idle.
            foreach (Command cmd in m_commands) {
                cmd.ProcessUpdates();
            }
        }
    }
}
