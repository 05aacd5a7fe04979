// Plain stand-in for Anti-Cheat Toolkit (Code Stage): SpeedHackDetector; keeps the callback, never detects anything.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class SpeedHackDetector : MonoBehaviour
    {
        private static Action detectionCallback;

        static SpeedHackDetector()
        {
            Engine.OnReset += () => detectionCallback = null;
        }

        public static void StartDetection(Action callback)
        {
            detectionCallback = callback;
        }
    }
}
