// Plain stand-in for the Unity engine (no rendering, no audio): MonoBehaviour (the base of the game's
// scripts) and coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal ScriptType m_Script;
        internal bool m_StartCalled;
        internal bool m_StartQueued;
        internal List<Coroutine> m_Coroutines;

        public bool useGUILayout { get; set; } = true;

        internal override void ResetCloneState()
        {
            base.ResetCloneState();
            m_StartCalled = false;
            m_StartQueued = false;
            m_Coroutines = null;
        }

        /// <summary>Starts a coroutine; it runs at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("StartCoroutine: routine is null");
            }
            return Engine.StartCoroutine(this, routine, null);
        }

        /// <summary>Starts the coroutine method of that name (it can be stopped by the same name).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            ScriptType script = m_Script ?? ScriptType.Get(GetType());
            MethodInfo m = script.FindCoroutine(methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanStartCoroutine())
            {
                return null;
            }
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Engine.ReportException(GetType().Name, methodName, e);
                return null;
            }
            if (routine == null)
            {
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        internal bool CanStartCoroutine()
        {
            if (m_Destroyed || ReferenceEquals(m_GameObject, null) || !m_GameObject.m_ActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        /// <summary>Stops every coroutine of this script started by that method name.</summary>
        public void StopCoroutine(string methodName)
        {
            if (m_Coroutines == null)
            {
                return;
            }
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_MethodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            if (m_Coroutines == null)
            {
                return;
            }
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                c.Stop();
            }
            m_Coroutines.Clear();
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>Waits the given time in scaled time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Resumes after LateUpdate and the visibility checks of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A scene load requested by Application.LoadLevelAsync; isDone once the load has happened.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerator yields run as children).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Coroutine,
            Async,
        }

        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal IEnumerator m_Root;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>(2);
        internal bool m_Done;
        internal Wait m_Wait;
        internal double m_ResumeTime;
        internal int m_YieldFrame;
        internal Coroutine m_WaitCoroutine;
        internal AsyncOperation m_WaitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = methodName;
            m_Stack.Add(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            if (!ReferenceEquals(m_Owner, null) && m_Owner.m_Coroutines != null)
            {
                m_Owner.m_Coroutines.Remove(this);
            }
        }

        /// <summary>The name printed with an exception: the method name, or the iterator's method.</summary>
        internal string DisplayName
        {
            get
            {
                if (m_MethodName != null)
                {
                    return m_MethodName;
                }
                string n = m_Root.GetType().Name;
                int open = n.IndexOf('<');
                int close = n.IndexOf('>');
                return open >= 0 && close > open ? n.Substring(open + 1, close - open - 1) : n;
            }
        }
    }
}
