// Plain stand-in for Anti-Cheat Toolkit (Code Stage): ObscuredCheatingDetector; keeps the callback, never detects anything.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class ObscuredCheatingDetector : MonoBehaviour
    {
        private static Action detectionCallback;

        static ObscuredCheatingDetector()
        {
            Engine.OnReset += () => detectionCallback = null;
        }

        public static void StartDetection(Action callback)
        {
            detectionCallback = callback;
        }
    }
}
