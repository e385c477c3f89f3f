/*
 * Base for objects that carry a Command's state onto one UI item, which Bind records for the
 * subclasses' Enable, Check and SetText.
 */
namespace GuideTool {
    public abstract class CommandExecutor {
        protected Command m_cmd;
        protected object m_item;
        public abstract void Enable(bool bEnable);
        public abstract void Check(bool bCheck);
        public abstract void SetText(string text);

        public virtual void Bind(object item, Command cmd) {
            m_cmd = cmd;
            m_item = item;
        }
    }
}
