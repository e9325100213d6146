/*
 * Static extension helpers used across the game: vector rotation, typed reads from XMLNode and
 * object arrays, random picks, call throttling, delayed calls, per-GameObject data and cached enum
 * lookups. Several helpers keep static dictionaries for call timestamps, user data keyed by
 * GameObject, enum index tables and timers, and every caller shares them for the whole run. Most
 * reads fall back to a supplied default instead of throwing, but getDuration and enumIndex can
 * throw. Entries in the user-data table are removed only when gc is called.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine;


/// <summary>
/// 常用功能的拓展方法
/// </summary>
public static class Common_Expand
{
    /// <summary>
    /// Rotates counterclockwise by a degrees with the 2D rotation matrix, computed in double
    /// precision. For example, (1, 0) rotated by 90 gives about (0, 1).
    /// </summary>
    public static Vector2 rotate(this Vector2 v, float a)
    {
        a *= Mathf.Deg2Rad;
        double cosVal = Math.Cos(a);
        double sinVal = Math.Sin(a);
        double x = v.x * cosVal - v.y * sinVal;
        double y = v.x * sinVal + v.y * cosVal;
        return new Vector2((float)x, (float)y);
    }

    /// <summary>
    /// Applies the same rotation to x and y around the Z axis and passes z through unchanged.
    /// </summary>
    public static Vector3 rotateZ(this Vector3 v, float a)
    {
        a *= Mathf.Deg2Rad;
        double cosVal = Math.Cos(a);
        double sinVal = Math.Sin(a);
        double x = v.x * cosVal - v.y * sinVal;
        double y = v.x * sinVal + v.y * cosVal;
        return new Vector3((float)x, (float)y, v.z);
    }

    /// <summary>
    /// 从XMLNode中读取float类型的值，如果读取失败则返回默认值
    /// </summary>
    public static float getVal(this XMLNode node, string key, float defVal)
    {
        string valStr = node.GetValue(key);
        float result;
        // Any text that TryParse rejects, including null, yields defVal, and parsing uses the
        // current culture.
        if (float.TryParse(valStr, out result) == false)
        {
            return defVal;
        }
        return result;
    }

    /// <summary>
    /// 从XMLNode中读取int类型的值，如果读取失败则返回默认值
    /// </summary>
    public static int getVal(this XMLNode node, string key, int defVal)
    {
        string valStr = node.GetValue(key);
        int result;
        if (int.TryParse(valStr, out result) == false)
        {
            return defVal;
        }
        return result;
    }

    /// <summary>
    /// 从XMLNode中读取string类型的值，如果读取失败则返回空字符串
    /// </summary>
    public static string getVal(this XMLNode node, string key)
    {
        return node.GetValue(key);
    }

    /// <summary>
    /// 获取指定动画的播放时长，如果找不到动画则抛出ArgumentException
    /// </summary>
    public static float getDuration(this Spine.AnimationState state, string aniName)
    {
        var aniItem = state.Data.skeletonData.FindAnimation(aniName);
        if (aniItem == null)
        {
            throw new System.ArgumentException("Animation not found: " + aniName);
        }
        return aniItem.duration;
    }

    /// <summary>
    /// 随机取出一个元素
    /// </summary>
    public static T randGet<T>(this T[] list)
    {
        if (list.Length == 0)
        {
            return default(T);
        }
        // Unity's integer Random.Range excludes the upper bound, so i lies in 0..Length-1.
        int i = UnityEngine.Random.Range(0, list.Length);
        return list[i];
    }

    /// <summary>
    /// 随机取出一个元素
    /// </summary>
    public static T randGet<T>(this List<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }
        int i = UnityEngine.Random.Range(0, list.Count);
        return list[i];
    }

    /// <summary>
    /// 获取元素
    /// </summary>
    public static T getVal<T>(this IDictionary<string, T> dict, string key, T defVal)
    {
        T val;
        if (dict.TryGetValue(key, out val))
        {
            return val;
        }
        return defVal;
    }


    /// <summary>
    /// 把object[]中序号为index的值以type类型返回，如果转换失败，返回defVal
    /// </summary>
    public static T getVal<T>(this object[] list, int index, T defVal)
    {
        // An index outside 0..Length-1 returns defVal instead of throwing.
        if (index < 0 || index > list.Length - 1)
        {
            return defVal;
        }
        var val = list[index];
        try
        {
            switch (Convert.GetTypeCode(val))
            {
                case TypeCode.Empty:
                case TypeCode.Object:
                    // Null and reference values are cast directly. A failed cast, or null cast to
                    // a value type, throws and is caught below, which returns defVal.
                    return (T)val;
                default:
                    // Other values are converted to defVal's runtime type (T when defVal is null);
                    // for example, "3" with defVal 0 gives 3.
                    return (T)Convert.ChangeType(val, defVal != null ? defVal.GetType() : typeof(T));
            }
        }
        catch
        {
            return defVal;
        }
    }

    /// <summary>
    /// 检查val是否出现在list中
    /// </summary>
    public static bool contains<T>(this T[] list, T val)
    {
        for (int i = 0; i < list.Length; i++)
        {
            // Equality uses val's Equals, so val must not be null.
            if (val.Equals(list[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps each key to the realtimeSinceStartup of the last call that isTimeLock let through.
    /// </summary>
    static Dictionary<string, float> _timeLockList = new Dictionary<string, float>(32);
    /// <summary>
    /// 是否连续调用过快
    /// </summary>
    /// <param name="key">内存识别符</param>
    /// <param name="lockTime">间隔最短时间</param>
    public static bool isTimeLock(this string key, float lockTime = 1f)
    {
        float lastTime;
        if (!_timeLockList.TryGetValue(key, out lastTime))
        {
            // An unseen key starts an hour in the past, so its first call passes for any lockTime
            // under an hour.
            lastTime = -3600;
        }
        float targetTime = Time.realtimeSinceStartup;
        float deltaTime = targetTime - lastTime;
        // A locked call does not refresh the timestamp, so the interval is measured from the last
        // accepted call. With lockTime 1, calls at 0.0, 0.4 and 1.1 s return false, true and
        // false.
        if (deltaTime < lockTime)
        {
            return true;
        }
        else
        {
            _timeLockList[key] = Time.realtimeSinceStartup;
            return false;
        }
    }

    public static void delayCall(this MonoBehaviour obj, Action func, float delayTime)
    {
        if (func == null) return;
        int timer = 0;
        // Tweens a throwaway int from 0 to 1 over delayTime only to get DOTween's completion
        // callback; obj itself is not referenced.
        DG.Tweening.DOTween.To(() => timer, (x) => timer = x, 1, delayTime)
            .OnComplete(
            () =>
            {
                func();
            }
            );
    }
    static System.Collections.IEnumerator coDelayCall(Action func, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        func();
    }

    public static void delayCall(this MonoBehaviour obj, Action func, int frameNum)
    {
        if (func == null) return;
        // The coroutine runs on obj, so it stops if obj is disabled or destroyed.
        obj.StartCoroutine(coDelayCallFrame(func, frameNum));
    }
    static System.Collections.IEnumerator coDelayCallFrame(Action func, int frameNum)
    {
        // At least one frame is always waited, so a frameNum of 0 or less behaves like 1.
        if (frameNum < 1)
        {
            frameNum = 1;
        }
        for (int i = 0; i < frameNum; i++)
        {
            yield return null;
        }
        func();
    }

    /// <summary>
    /// 清理不再用到的数据
    /// </summary>
    public static void gc()
    {
        // Iterates over a copy, because removing from _userDataDict while enumerating it would
        // throw.
        var buffer = new Dictionary<GameObject, object>(_userDataDict);
        foreach (var kv in buffer)
        {
            // Unity's overloaded == reports destroyed GameObjects as null, so this drops the
            // entries of destroyed objects.
            if (kv.Key == null)
            {
                _userDataDict.Remove(kv.Key);
            }
        }
    }

    /// <summary>
    /// Holds the data attached to GameObjects through setUserdata. Entries stay until gc removes
    /// those whose object is destroyed.
    /// </summary>
    static Dictionary<GameObject, object> _userDataDict = new Dictionary<GameObject, object>(128);
    /// <summary>
    /// 返回与该对象关联的数据
    /// </summary>
    public static T getUserdata<T>(this GameObject obj, T defVal)
    {
        object returnVal;
        // An object with no stored value returns defVal.
        if (!_userDataDict.TryGetValue(obj, out returnVal))
        {
            return defVal;
        }

        try
        {
            // Uses the same conversion rules as getVal on object[]: reference values are cast and
            // primitives are converted to defVal's type (T when defVal is null).
            switch (Convert.GetTypeCode(returnVal))
            {
                case TypeCode.Empty:
                case TypeCode.Object:
                    return (T)returnVal;
                default:
                    return (T)Convert.ChangeType(returnVal, defVal != null ? defVal.GetType() : typeof(T));
            }
        }
        catch
        {
            return defVal;
        }
    }
    /// <summary>
    /// 返回与该对象关联的数据
    /// </summary>
    public static object getUserdata(this GameObject obj, object defVal)
    {
        object returnVal;
        if (!_userDataDict.TryGetValue(obj, out returnVal))
        {
            return defVal;
        }
        return returnVal;
    }
    /// <summary>
    /// 设置与该对象关联的数据
    /// </summary>
    /// <param name="val">支持;int/float/double/object</param>
    public static void setUserdata(this GameObject obj, object val)
    {
        // Overwrites any earlier value stored for the same object.
        _userDataDict[obj] = val;
    }

    public static void setAlpha(this Graphic graphic, float a)
    {
        // Color is a struct, so it is copied, changed and then assigned back.
        var color = graphic.color;
        color.a = a;
        graphic.color = color;
    }

    /// <summary>
    /// 使用value初始化数组
    /// </summary>
    public static void init<T>(this T[] list, T val)
    {
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = val;
        }
    }

    public static void destroy(this GameObject obj)
    {
        UnityEngine.Object.Destroy(obj);
    }

    public static void setLabel(this GameObject obj, string key, string val)
    {
        // Looks up a child of obj by name. If the child or its Text is missing, nothing changes.
        var trans = obj.transform.FindChild(key);
        if (trans == null)
        {
            return;
        }
        var label = trans.GetComponent<Text>();
        if (label == null)
        {
            return;
        }
        label.text = val;
    }

    /// <summary>
    /// 忽略掉a，与targetColor颜色合并
    /// </summary>
    public static void parseWithoutA(this Color newColor, ref Color targetColor)
    {
        if (newColor.r < 0.005f && newColor.g < 0.005f && newColor.b < 0.005f)//if new color is black, return old value, witch can promise black first change be normal.
        {
            return;
        }
        // targetColor keeps its own alpha; only r, g and b are copied.
        targetColor.r = newColor.r;
        targetColor.g = newColor.g;
        targetColor.b = newColor.b;
    }

    /// <summary>
    /// For each enum type, caches a map from int value to its position in Enum.GetValues, built on
    /// first use.
    /// </summary>
    static Dictionary<Type, Dictionary<int, int>> _enumInfoBuf = new Dictionary<System.Type, Dictionary<int, int>>(32);
    /// <summary>
    /// 获取一个枚举方法的信息
    /// </summary>
    /// <returns>key: enum value, val: index of valueArray</returns>
    private static Dictionary<int, int> getEnumInfo(System.Type eType)
    {
        Dictionary<int, int> curEnumInfo;
        if (!_enumInfoBuf.TryGetValue(eType, out curEnumInfo))
        {
            var enumList = Enum.GetValues(eType);
            curEnumInfo = new Dictionary<int, int>(enumList.Length);
            for (int i = 0; i < enumList.Length; i++)
            {
                // If two names share one value, the later position overwrites the earlier, so the
                // map then has fewer entries than the enum has names.
                curEnumInfo[(int)enumList.GetValue(i)] = i;
            }
            _enumInfoBuf[eType] = curEnumInfo;
        }
        return curEnumInfo;
    }

    /// <summary>
    /// 与Enum.GetValues(type).Length一样
    /// </summary>
    static public int enumCount(this System.Enum e)
    {
        Type type = e.GetType();
        var curEnumInfo = getEnumInfo(type);
        // Counts distinct values, which equals the Enum.GetValues length only when no values
        // repeat.
        return curEnumInfo.Count;
    }

    /// <summary>
    /// 返回Enum.GetValues(type)中value的序号
    /// </summary>
    /// <returns>返回-1表示没找到</returns>
    static public int enumIndex(this System.Enum e)
    {
        Type type = e.GetType();
        var curEnumInfo = getEnumInfo(type);
        if (curEnumInfo.Count < 1)
        {
            return -1;
        }
        // A value not defined in the enum, such as an int cast to it, throws KeyNotFoundException
        // here.
        return curEnumInfo[Convert.ToInt32(e)];
    }

    static Dictionary<string, float> _dTimeList = new Dictionary<string, float>(16);
    static public void timeStart(this string key)
    {
        // Records the start time under key and replaces any earlier start.
        _dTimeList[key] = Time.realtimeSinceStartup;
    }
    static public float timeEnd(this string key)
    {
        float lastVal;
        // An unknown key leaves lastVal at 0, so the result is the time since startup.
        _dTimeList.TryGetValue(key, out lastVal);
        float delta = Time.realtimeSinceStartup - lastVal;
        return delta;
    }
}
