/*
 * Gives lazy, scene-persistent access to one MonoBehaviour of type T, and each closed type Glb<T>
 * caches its own instance.
 */
using System;
using UnityEngine;

/// <summary>
/// 简单的MB全局对象.
/// 第一次访问时，先在场景中搜索，如果莫有，再尝试加载预设(用类名作为预设名字），如果没有，则创建一个空对象，然后attach一个组件.
/// 最后设置不被销毁.
/// </summary>
public static class Glb<T> where T : MonoBehaviour
{
    private static T _glbInst;

    public static T Inst
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed instance as null, so the
            // lookup runs again.
            if (_glbInst == null)
            {
                _glbInst = UnityEngine.Object.FindObjectOfType<T>() as T;

                if (_glbInst == null)
                {
                    String classType = typeof(T).ToString();
                    // Strips the namespace, so "Game.Audio" gives "Audio". With no dot,
                    // LastIndexOf returns -1 and the whole name is kept.
                    int Index = classType.LastIndexOf('.');
                    Index++;
                    classType = classType.Substring(Index, classType.Length - Index);
                    T objT = Resources.Load<T>(classType);
                    if (objT != null)
                    {
                        _glbInst = UnityEngine.Object.Instantiate(objT) as T;
                    }
                }

                if (_glbInst == null)
                {
                    String typeName = typeof(T).ToString();
                    // The fallback object is named with the full type name, namespace included.
                    GameObject obj = new GameObject(typeName);
                    _glbInst = obj.AddComponent<T>();
                }
                
                // Applies to whichever source supplied the instance, including an object found in
                // the scene.
                UnityEngine.Object.DontDestroyOnLoad(_glbInst.gameObject);
            }
            return _glbInst;
        }
    }
}
