/*
 * Defines the empty lifecycle hooks a UI element can override (create, dispose, open with
 * arguments, close, visibility change and view events). It also defines a panel type that adds
 * nothing to AbstractPanel.
 */
namespace Com
{
    public class AbstractUIElement : SoulMonoBehaviour
    {

        public virtual void OnCreate() { }

        public virtual void OnDispose() { }

        //打开或显示界面时调用该生命周期
        public virtual void OnOpen(object[] args) { }

        //关闭界面
        public virtual void OnClose() { }

        //显隐状态改变
        public virtual void OnVisibleChanged(bool isVisible) { }
        
        /// <summary>
        /// Receives an integer event code with optional arguments; the base does nothing.
        /// </summary>
        public virtual void OnViewEvent(int e, object[] args) { }
    }

    public class LuaPanel : AbstractPanel
    {
        
    }
}
