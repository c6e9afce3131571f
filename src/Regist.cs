using UnityEngine;
/// <summary>
/// 注册初始化
/// </summary>
public class Regist : MonoBehaviour {
    public bool RegistLock = false;
    /// <summary>
    /// RegistImmed 前 执行的实例化
    /// </summary>
    public virtual void Instantiate() { }
    /// <summary>
    /// 创建即定事务
    /// </summary>
    public virtual bool RegistImmed() {
        // The first call returns false and later calls return true. Overrides can use this to skip
        // setup that has already been done.
        if (RegistLock) return true;
        RegistLock = true;
        return false;
    }
    /// <summary>
    /// 2 第三注册
    /// </summary>
    public virtual void RegistValueA() { }
    /// <summary>
    /// 3 第四注册
    /// </summary>
    public virtual void RegistValueB() { }
    /// <summary>
    /// 4 最后注册
    /// </summary>
    public virtual void RegistValueC() { }
    /// <summary>
    /// 1 第二注册
    /// </summary>
    public virtual void RegistReference() { }
    /// <summary>
    /// 最后注册 之后
    /// </summary>
    public virtual void Reactive() { }
    /// <summary>
    /// 当教程进入常态后激活
    /// </summary>
    public virtual void TutorialToRegular() { }
}
