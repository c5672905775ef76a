/*
 * Gives a canvas-based page a hide-mask setting and an optional close animation. Changing the
 * mask, in code or in the inspector during play, notifies the kernel only while this panel is the
 * active one. CloseSelf plays the chosen DOTween animation on a CanvasGroup or on the transform,
 * then calls CloseSelfPanel to do the actual close.
 */
using DG.Tweening;
using UnityEngine;

namespace Com
{
    [RequireComponent(typeof(Canvas))]
    public class AbstractPanel : AbstractPage
    {
        [SerializeField] private PanelHideMask m_HideMask = PanelHideMask.None;
        [SerializeField] private PanelCloseTween m_PanelCloseTween = PanelCloseTween.None;
        [SerializeField] private float m_CloseTweenDuration = .1f;

        /// <summary>
        /// 隐藏蒙版类型, 当界面打开该界面时决定隐藏信息的方式,如有其他新的需求可自行修改        
        /// </summary>
        public PanelHideMask hideMask
        {
            get { return m_HideMask; }
            set
            {
                if(m_HideMask == value) return;
                m_HideMask = value;

                // Only the panel currently held by m_PanelActive needs to tell the kernel, because
                // an inactive panel's mask is read when it next becomes active.
                if (m_PanelActive.panel == this)
                {
                    m_Kernel.CommandDynamic(CommandID.OnPanelObjectChanged, FireEngine.VarList.AllocAutoVarList() < panelID);
                }
            }   
        }

        public PanelCloseTween panelCloseTween
        {
            get { return m_PanelCloseTween; }
            set { m_PanelCloseTween = value; }
        }

        public virtual int sortIndex
        {
            get { return 0; }
        }

        public override void CloseSelf()
        {
            CanvasGroup canvas = null;
            // A CanvasGroup is needed only for the fade cases; it is added on first use and reused
            // after that.
            if (m_PanelCloseTween != PanelCloseTween.None)
            {
                canvas = gameObject.GetComponent<CanvasGroup>();
                if (canvas == null)
                {
                    canvas = gameObject.AddComponent<CanvasGroup>();
                }
                // Passing false kills any running tweens on the group and transform without
                // completing them, so a second close call doesn't stack animations.
                canvas.DOKill(false);
                transform.DOKill(false);
            }
            
            switch (m_PanelCloseTween)
            {
                case PanelCloseTween.FadeOut:
                {
                    DOTween.Sequence().Append(canvas.DOAlpha(0, m_CloseTweenDuration)) //透明度缩小
                        .OnComplete(() =>
                        {
                            // Alpha is reset to 1 after closing so that the reused panel is
                            // visible when it is next opened.
                            canvas.alpha = 1;
                            this.CloseSelfPanel();
                        });
                    break;
                }
                case PanelCloseTween.Shrink:
                {
                    DOTween.Sequence().Append(transform.DOScale(0, m_CloseTweenDuration)) //尺寸缩小
                        .OnComplete(() =>
                        {
                            // The scale goes back to one for the same reason: a panel left at
                            // scale 0 would reopen invisible.
                            transform.localScale = Vector3.one;
                            this.CloseSelfPanel();
                        });
                    break;
                }
                case PanelCloseTween.FadeAndShrink:
                {
                    // Join runs the fade alongside the scale, so both finish after
                    // m_CloseTweenDuration, not after twice that.
                    DOTween.Sequence()
                        .Append(transform.DOScale(0, m_CloseTweenDuration)) //尺寸缩小
                        .Join(canvas.DOAlpha(0, m_CloseTweenDuration)) //透明度缩小
                        .OnComplete(
                            () =>
                            {
                                canvas.alpha = 1;
                                transform.localScale = Vector3.one;
                                this.CloseSelfPanel();
                            });
                    break;
                }
                default:
                {
                    // With no tween, canvas stays null and the panel closes at once, in the same
                    // call.
                    CloseSelfPanel();
                    break;
                }

            }
        }

        /// <summary>
        /// Unity calls this when a field changes in the inspector; outside play mode there is no
        /// kernel to notify.
        /// </summary>
        private void OnValidate()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            if (m_PanelActive != null && m_PanelActive.panel == this)
            {
                m_Kernel.CommandDynamic(CommandID.OnPanelObjectChanged, FireEngine.VarList.AllocAutoVarList() < panelID);
            }
        }
        
    }
}
