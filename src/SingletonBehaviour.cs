/*
 * Gives each subclass T a static singleton that its Awake sets, then fires a callback; a second
 * instance logs an error but still replaces the first, and each closed T has its own fields.
 */
using System;
using UnityEngine;

/// <summary>基本的单例类
/// 在 awake 方法中，将 this 赋值给 singleton
/// 如果该类的 singleton 为不空，则报错
/// </summary>
/// <typeparam name="T">继承该类的类</typeparam>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>单例类的实例</summary>
    public static T singleton;
    /// <summary>当单例类被创建时执行的回调</summary>
    public static Action onSingletonCreated;

    /// <summary>在 awake 方法中，将 this 赋值给 singleton
    /// 如果该类的 singleton 为不空，则报错
    /// </summary>
    protected virtual void Awake()
    {
        if (singleton)
        {
            Debug.LogError("duplicate singleton");
        }

        // Runs even after the duplicate error, so the newest instance wins.
        singleton = this as T;
        onSingletonCreated?.Invoke();
    }
}
