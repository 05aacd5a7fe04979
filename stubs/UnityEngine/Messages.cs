// Plain stand-in for the Unity engine (no rendering, no audio): finds the Unity messages
// (Awake, Start, Update, ...) of a script class by name through reflection, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The message methods of one MonoBehaviour class (private or public, also declared in base classes).</summary>
    internal sealed class ScriptType
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Dictionary<Type, ScriptType> cache = new Dictionary<Type, ScriptType>();
        private static readonly Type[] NoParameters = Type.EmptyTypes;
        private static readonly Type[] ColliderParameter = { typeof(Collider) };

        public readonly Type Type;
        public readonly MessageMethod Awake;
        public readonly MessageMethod Start;
        public readonly MessageMethod Update;
        public readonly MessageMethod FixedUpdate;
        public readonly MessageMethod LateUpdate;
        public readonly MessageMethod OnEnable;
        public readonly MessageMethod OnDisable;
        public readonly MessageMethod OnDestroy;
        public readonly MessageMethod OnTriggerEnter;
        public readonly MessageMethod OnTriggerExit;
        public readonly MessageMethod OnBecameVisible;
        public readonly MessageMethod OnBecameInvisible;

        private readonly Dictionary<string, MethodInfo[]> byName = new Dictionary<string, MethodInfo[]>();

        private ScriptType(Type type)
        {
            Type = type;
            Awake = Find("Awake", NoParameters);
            Start = Find("Start", NoParameters);
            Update = Find("Update", NoParameters);
            FixedUpdate = Find("FixedUpdate", NoParameters);
            LateUpdate = Find("LateUpdate", NoParameters);
            OnEnable = Find("OnEnable", NoParameters);
            OnDisable = Find("OnDisable", NoParameters);
            OnDestroy = Find("OnDestroy", NoParameters);
            OnTriggerEnter = Find("OnTriggerEnter", ColliderParameter);
            OnTriggerExit = Find("OnTriggerExit", ColliderParameter);
            OnBecameVisible = Find("OnBecameVisible", NoParameters);
            OnBecameInvisible = Find("OnBecameInvisible", NoParameters);
        }

        public static ScriptType Get(Type type)
        {
            ScriptType script;
            if (!cache.TryGetValue(type, out script))
            {
                script = new ScriptType(type);
                cache[type] = script;
            }
            return script;
        }

        /// <summary>The classes searched: the script's own class and its bases, up to (not including) MonoBehaviour.</summary>
        private IEnumerable<Type> Chain()
        {
            for (Type t = Type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                yield return t;
            }
        }

        private MessageMethod Find(string name, Type[] parameters)
        {
            foreach (Type t in Chain())
            {
                MethodInfo m = t.GetMethod(name, Declared, null, parameters, null);
                if (m != null && !m.IsGenericMethodDefinition)
                {
                    return MessageMethod.Get(m);
                }
            }
            return null;
        }

        /// <summary>Every method of that name, most derived class first.</summary>
        private MethodInfo[] AllNamed(string name)
        {
            MethodInfo[] methods;
            if (!byName.TryGetValue(name, out methods))
            {
                List<MethodInfo> found = new List<MethodInfo>();
                foreach (Type t in Chain())
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition)
                        {
                            found.Add(m);
                        }
                    }
                }
                methods = found.ToArray();
                byName[name] = methods;
            }
            return methods;
        }

        /// <summary>
        /// The method a message with these arguments goes to: one whose parameters take the arguments,
        /// else one without parameters (as Unity's SendMessage does); null when there is none.
        /// </summary>
        public MessageMethod FindForArguments(string name, object[] args)
        {
            int count = args == null ? 0 : args.Length;
            MethodInfo withoutParameters = null;
            foreach (MethodInfo m in AllNamed(name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 && withoutParameters == null)
                {
                    withoutParameters = m;
                }
                if (ps.Length != count)
                {
                    continue;
                }
                bool fits = true;
                for (int i = 0; i < count && fits; i++)
                {
                    Type pt = ps[i].ParameterType;
                    object a = args[i];
                    fits = a == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(a);
                }
                if (fits)
                {
                    return MessageMethod.Get(m);
                }
            }
            return withoutParameters == null ? null : MessageMethod.Get(withoutParameters);
        }

        /// <summary>The method StartCoroutine(string) runs: returns IEnumerator, no parameter.</summary>
        public MethodInfo FindCoroutine(string name)
        {
            foreach (MethodInfo m in AllNamed(name))
            {
                if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A message method and a fast way to call it: reflection for the first calls, then a compiled
    /// delegate (exceptions pass through unwrapped either way).
    /// </summary>
    internal sealed class MessageMethod
    {
        private static readonly Dictionary<MethodInfo, MessageMethod> cache = new Dictionary<MethodInfo, MessageMethod>();

        public readonly MethodInfo Method;
        public readonly int ParameterCount;
        private Func<MonoBehaviour, object[], object> compiled;
        private int calls;
        private bool compileFailed;

        private MessageMethod(MethodInfo method)
        {
            Method = method;
            ParameterCount = method.GetParameters().Length;
        }

        public static MessageMethod Get(MethodInfo method)
        {
            MessageMethod m;
            if (!cache.TryGetValue(method, out m))
            {
                m = new MessageMethod(method);
                cache[method] = m;
            }
            return m;
        }

        public object Invoke(MonoBehaviour target, object[] args)
        {
            if (compiled != null)
            {
                return compiled(target, args);
            }
            if (!compileFailed && ++calls >= 4)
            {
                try
                {
                    compiled = Compile(Method);
                }
                catch (Exception)
                {
                    compileFailed = true;
                }
                if (compiled != null)
                {
                    return compiled(target, args);
                }
            }
            return Method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static Func<MonoBehaviour, object[], object> Compile(MethodInfo method)
        {
            ParameterExpression target = Expression.Parameter(typeof(MonoBehaviour), "target");
            ParameterExpression args = Expression.Parameter(typeof(object[]), "args");
            ParameterInfo[] ps = method.GetParameters();
            Expression[] arguments = new Expression[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                arguments[i] = Expression.Convert(Expression.ArrayIndex(args, Expression.Constant(i)), ps[i].ParameterType);
            }
            Expression call = Expression.Call(Expression.Convert(target, method.DeclaringType), method, arguments);
            Expression body = method.ReturnType == typeof(void)
                ? (Expression)Expression.Block(typeof(object), call, Expression.Constant(null, typeof(object)))
                : Expression.Convert(call, typeof(object));
            return Expression.Lambda<Func<MonoBehaviour, object[], object>>(body, target, args).Compile();
        }
    }
}
