/*
 * Links a Command to any object through reflection: the object's Click event runs the command, and
 * state changes set its Enabled, Checked or Text property when that property exists. Each property
 * lookup is cached once it is found. An item that lacks a property is skipped quietly, and the
 * lookup is tried again on every later call.
 */
using System;
using System.Reflection;

namespace GuideTool {
    public class GenericCommandExecutor : CommandExecutor {
        private PropertyInfo propertyEnable;
        private PropertyInfo propertyChecked;
        private PropertyInfo propertyText;

        public override void Bind(object item, Command cmd) {
            base.Bind(item, cmd);
            if (cmd.IsClick) {
                EventInfo eventClick = item.GetType().GetEvent("Click");
                if (eventClick != null) {
                    EventHandler eh = new EventHandler(GenericClickable_Click);
                    // Handlers for the same method on the same instance compare equal, so removing
                    // before adding keeps a repeated Bind from attaching a second handler.
                    eventClick.RemoveEventHandler(m_item, eh);
                    eventClick.AddEventHandler(m_item, eh);
                }
            }
        }

        /// <summary>
        /// Bind must run first, because m_item is read here.
        /// </summary>
        public override void Enable(bool bEnable) {
            if (propertyEnable == null) {
                propertyEnable = m_item.GetType().GetProperty("Enabled");
            }
            if (propertyEnable != null) {
                propertyEnable.SetValue(m_item, bEnable, null);
            }            
        }

        public override void Check(bool bCheck) {
            if (propertyChecked == null) {
                propertyChecked = m_item.GetType().GetProperty("Checked");
            }
            if (propertyChecked != null) {
                propertyChecked.SetValue(m_item, bCheck, null);
            }            
        }

        public override void SetText(string text) {
            if (propertyText == null) {
                propertyText = m_item.GetType().GetProperty("Text");
            }
            if (propertyText != null) {
                propertyText.SetValue(m_item, text, null);
            }
        }

        /// <summary>
        /// Fires on the item's Click event, and does nothing if no command has been bound.
        /// </summary>
        private void GenericClickable_Click(object sender, EventArgs args) {
            if (m_cmd != null) {
                m_cmd.Execute();
            }
        }
    }
}
