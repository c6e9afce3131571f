using UnityEngine;

/// <summary>
/// UI 粒子: 由 Animator 控制的 PointsUI ("Play" 开始, "Stop" 结束)
/// </summary>
public class UIPartical : PointsUI
{
    private Animator _Animator;
    public Animator Animator { get { if (_Animator == null) _Animator = GetComponent<Animator>(); return _Animator; } set { _Animator = value; } }

    /// <summary>
    /// This hides PointsUI.Begin rather than overriding it, so a call through a PointsUI reference
    /// skips the trigger.
    /// </summary>
    public new void Begin()
    {
        base.Begin();
        Animator.SetTrigger("Play");
    }
}
