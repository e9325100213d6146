/*
 * Declares an empty class named URL with no members.
 */
using System.Timers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.PelneNex.Scripts.SDK.yunbuSDK
{
    class URL
    {
    }
}
