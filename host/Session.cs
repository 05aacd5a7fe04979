// One run of the game: starts the engine stand-in, registers the scene builders, loads "Menu" and runs
// the host's commands one line at a time (Program reads them; tests call Execute directly).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace Host
{
    public class Session
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        /// <summary>
        /// Built by the first FindType call and kept for the life of the process, shared by every
        /// Session.
        /// </summary>
        private static Dictionary<string, Type> typesByName;

        private bool quit;

        public Session(TextWriter output, int seed = 1, string prefsPath = null)
        {
            Engine.Out = output;
            Engine.Reset();
            // Both the current thread and new threads use the invariant culture, so numbers are
            // parsed and printed with '.' whatever the machine's settings.
            CultureInfo.DefaultThreadCurrentCulture = Invariant;
            CultureInfo.CurrentCulture = Invariant;
            Engine.SetSeed(seed);
            Engine.PrefsPath = prefsPath;

            // Every scene must be registered before LoadSceneNow below asks for Menu.
            Engine.RegisterScene("Menu", MenuSceneBuilder.Build);
            Engine.RegisterScene("Loading", LoadingSceneBuilder.Build);
            foreach (string level in LevelSceneNames())
            {
                Engine.RegisterScene(level, LevelSceneBuilder.Build);
            }

            Engine.LoadSceneNow("Menu");
        }

        /// <summary>
        /// "Level{ZoneId}_{NodeId}" for every level in Resources/Levels.xml, read with the game's own
        /// container.
        /// </summary>
        public static List<string> LevelSceneNames()
        {
            List<string> names = new List<string>();
            string path = Path.Combine(Engine.ResourcesPath, "Levels.xml");
            // Without the file no level scenes are registered; Menu and Loading still are.
            if (!File.Exists(path))
            {
                Engine.Print("no levels data at " + path);
                return names;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(LevelsDataContainer));
            LevelsDataContainer data;
            using (StreamReader reader = new StreamReader(path))
            {
                data = (LevelsDataContainer)serializer.Deserialize(reader);
            }
            foreach (LevelZone zone in data.LevelZones)
            {
                foreach (LevelNode node in zone.ZoneNodes)
                {
                    // Zone 2 with node 5 gives "Level2_5".
                    names.Add("Level" + zone.ZoneId + "_" + node.NodeId);
                }
            }
            return names;
        }

        /// <summary>
        /// Runs one command; prints a line for any problem and goes on. False after quit or once the
        /// game has called Application.Quit.
        /// </summary>
        public bool Execute(string line)
        {
            // Once quit, every further command is ignored and returns false.
            if (quit || Engine.QuitRequested)
            {
                return false;
            }
            List<string> args;
            try
            {
                args = Split(line);
            }
            catch (FormatException e)
            {
                // An unclosed quote is reported and the session goes on.
                Engine.Print(e.Message);
                return true;
            }
            if (args.Count == 0)
            {
                return true;
            }

            string name = args[0];
            // Command names match in any case; the name as typed is kept for the error text.
            string command = name.ToLowerInvariant();
            args.RemoveAt(0);
            try
            {
                switch (command)
                {
                    case "wait": Wait(args); break;
                    case "key": Key(args); break;
                    case "joy": Joy(args); break;
                    case "click": Click(args); break;
                    case "tap": Tap(args); break;
                    case "open": OpenClose(args, true); break;
                    case "close": OpenClose(args, false); break;
                    case "set": Set(args); break;
                    case "show": Show(args); break;
                    case "app": App(args); break;
                    case "quit": quit = true; break;
                    default: Engine.Print("unknown command \"" + name + "\""); break;
                }
            }
            catch (CommandException e)
            {
                Engine.Print(e.Message);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps exceptions thrown inside the game's own methods and setters;
                // the inner one is the one worth printing.
                Exception inner = e.InnerException ?? e;
                Engine.Print("exception: " + inner.GetType().Name + ": " + inner.Message);
            }
            catch (Exception e)
            {
                Engine.Print("exception: " + e.GetType().Name + ": " + e.Message);
            }
            return !(quit || Engine.QuitRequested);
        }

        // ---- commands ----

        private void Wait(List<string> args)
        {
            Usage(args.Count == 1, "wait SECONDS");
            // Seconds are read with the invariant culture, e.g. "0.5"; zero is allowed, negative
            // times are refused.
            float seconds = (float)ConvertValue(args[0], typeof(float));
            if (seconds < 0f)
            {
                throw new CommandException("wait needs a time >= 0, not " + args[0]);
            }
            Engine.Run(seconds);
        }

        private void Key(List<string> args)
        {
            Usage(args.Count == 2, "key NAME down|up");
            KeyCode key;
            // Enum.TryParse also accepts plain numbers such as "12345", giving values with no
            // name; IsDefined refuses those.
            if (!Enum.TryParse(args[0], true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
            {
                throw new CommandException("unknown key \"" + args[0] + "\"");
            }
            string state = args[1].ToLowerInvariant();
            Usage(state == "down" || state == "up", "key NAME down|up");
            Engine.SetKey(key, state == "down");
        }

        private void Joy(List<string> args)
        {
            // "end" matches in any case, and only as the sole argument.
            if (args.Count == 1 && args[0].ToLowerInvariant() == "end")
            {
                EasyJoystick.Release();
                return;
            }
            Usage(args.Count == 2, "joy X Y | joy end");
            float x = (float)ConvertValue(args[0], typeof(float));
            float y = (float)ConvertValue(args[1], typeof(float));
            // The level's joystick reports X inverted: the game turns left for +x, as the A key sets.
            EasyJoystick.Hold(new Vector2(-x, y));
        }

        private void Click(List<string> args)
        {
            Usage(args.Count == 2 || args.Count == 3, "click OBJECT METHOD [ARG]");
            GameObject go = FindObject(args[0], true);
            string methodName = args[1];
            int parameterCount = args.Count - 2;
            // Components are tried in GetComponents order; only the first public, non-generic
            // instance method with that name and argument count is called.
            foreach (Component component in Components(go))
            {
                MethodInfo method = component.GetType()
                    .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameterCount
                        && !m.IsGenericMethodDefinition);
                if (method == null)
                {
                    continue;
                }
                object[] parameters = new object[parameterCount];
                if (parameterCount == 1)
                {
                    // The text is converted to that method's own parameter type, so one command
                    // serves int, bool, enum or object parameters.
                    parameters[0] = ConvertValue(args[2], method.GetParameters()[0].ParameterType);
                }
                method.Invoke(component, parameters);
                return;
            }
            throw new CommandException("no method " + methodName + (parameterCount == 1 ? "(ARG)" : "")
                + " on " + Quote(args[0]));
        }

        private void Tap(List<string> args)
        {
            Usage(args.Count == 1, "tap OBJECT");
            GameObject go = FindObject(args[0], true);
            Collider collider = go.GetComponent<Collider>();
            if (collider == null || !collider.enabled)
            {
                throw new CommandException("no enabled collider on " + Quote(args[0]));
            }
            // Sphere and box colliders are aimed at their centre in world space; any other
            // collider at the object's position.
            Vector3 centre = go.transform.position;
            SphereCollider sphere = collider as SphereCollider;
            BoxCollider box = collider as BoxCollider;
            if (sphere != null)
            {
                centre = go.transform.TransformPoint(sphere.center);
            }
            else if (box != null)
            {
                centre = go.transform.TransformPoint(box.center);
            }

            foreach (GameObject cameraObject in Engine.AllObjects.ToList())
            {
                if (!cameraObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Camera camera in cameraObject.GetComponents<Camera>())
                {
                    if (!camera.enabled)
                    {
                        continue;
                    }
                    Vector3 point = camera.WorldToScreenPoint(centre);
                    // Skips cameras that have the point behind them (z <= 0) or off the screen.
                    if (point.z <= 0f || point.x < 0f || point.y < 0f || point.x > Screen.width || point.y > Screen.height)
                    {
                        continue;
                    }
                    RaycastHit hit;
                    // The ray must hit this object first; another collider in front makes this
                    // camera fail and the next one is tried.
                    if (Physics.Raycast(camera.ScreenPointToRay(point), out hit, Mathf.Infinity)
                        && hit.collider != null && hit.collider.gameObject == go)
                    {
                        // Only the first camera that sees the object is used.
                        Engine.MouseUp(new Vector3(point.x, point.y, 0f));
                        Engine.Step();
                        return;
                    }
                }
            }
            throw new CommandException("no camera sees " + Quote(args[0]) + " unobstructed");
        }

        private void OpenClose(List<string> args, bool open)
        {
            Usage(args.Count == 1, open ? "open OBJECT" : "close OBJECT");
            // Inactive objects are searched too, so a hidden object can be opened.
            FindObject(args[0], false).SetActive(open);
        }

        private void Set(List<string> args)
        {
            Usage(args.Count == 2 || args.Count == 3, "set [OBJECT] Type.member VALUE");
            // With three arguments the first names an object; with two the member is reached from
            // the type alone.
            string objectName = args.Count == 3 ? args[0] : null;
            string path = args[args.Count - 2];
            string text = args[args.Count - 1];

            object owner;
            MemberInfo member;
            ResolveLast(objectName, path, out owner, out member);
            // Non-public members are written only on the game's own types, never on the stand-ins'.
            bool ownType = member.DeclaringType.Assembly == typeof(MainMenu).Assembly;
            if (member is FieldInfo && !((FieldInfo)member).IsPublic && !ownType)
            {
                throw new CommandException("no member " + path);
            }
            Type memberType = MemberType(member);
            // The value is converted before the setter is checked, so a bad value is reported even
            // for a member that cannot be set.
            object value = ConvertValue(text, memberType);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                if (property.SetMethod == null || (!property.SetMethod.IsPublic && !ownType))
                {
                    throw new CommandException("member " + path + " cannot be set");
                }
                property.SetValue(owner, value);
            }
            else
            {
                ((FieldInfo)member).SetValue(owner, value);
            }
        }

        private void Show(List<string> args)
        {
            Usage(args.Count == 1 || args.Count == 2, "show [OBJECT] Type.member");
            string objectName = args.Count == 2 ? args[0] : null;
            string path = args[args.Count - 1];

            object owner;
            MemberInfo member;
            ResolveLast(objectName, path, out owner, out member);
            object value = GetValue(member, owner);
            string prefix = "";
            if (objectName != null)
            {
                // A name with white space is quoted, as it has to be when typed in a command.
                prefix = (objectName.Any(char.IsWhiteSpace) ? Quote(objectName) : objectName) + " ";
            }
            Engine.Print(prefix + path + " = " + Format(value));
        }

        private void App(List<string> args)
        {
            Usage(args.Count == 1, "app pause|resume");
            string state = args[0].ToLowerInvariant();
            Usage(state == "pause" || state == "resume", "app pause|resume");
            // true for pause, false for resume.
            Engine.Broadcast("OnApplicationPause", state == "pause");
        }

        // ---- lookups ----

        /// <summary>
        /// Active objects first, in creation order, then (unless activeOnly) inactive ones.
        /// </summary>
        private static GameObject FindObject(string name, bool activeOnly)
        {
            GameObject inactive = null;
            // Exact names are tried before any "Parent/Child" reading, so a name that itself
            // contains a slash still matches.
            foreach (GameObject go in Engine.AllObjects)
            {
                if (go == null || go.name != name)
                {
                    continue;
                }
                if (go.activeInHierarchy)
                {
                    return go;
                }
                if (inactive == null)
                {
                    inactive = go;
                }
            }
            if (inactive != null && !activeOnly)
            {
                return inactive;
            }
            int slash = name.LastIndexOf('/');
            // A leading slash is not split. The recursion lets "A/B/C" walk two levels; only
            // direct children are searched, and a missing parent throws with the parent's name.
            if (slash > 0)
            {
                // "Parent/Child": a child by name under that object (for names used many times).
                GameObject parent = FindObject(name.Substring(0, slash), activeOnly);
                foreach (Transform child in parent.transform)
                {
                    if (child.name == name.Substring(slash + 1) && (!activeOnly || child.gameObject.activeInHierarchy))
                    {
                        return child.gameObject;
                    }
                }
            }
            throw new CommandException(activeOnly ? "no active object " + Quote(name) : "no object " + Quote(name));
        }

        private static Component[] Components(GameObject go)
        {
            return go.GetComponents<Component>();
        }

        private static Type FindType(string name)
        {
            if (typesByName == null)
            {
                Dictionary<string, Type> types = new Dictionary<string, Type>();
                // Types are keyed by short name without namespace; the game's assembly comes
                // first, so where a game type and an engine type share a name the game type wins.
                Assembly[] assemblies = { typeof(MainMenu).Assembly, typeof(GameObject).Assembly };
                foreach (Assembly assembly in assemblies)
                {
                    foreach (Type type in assembly.GetTypes())
                    {
                        if (!type.IsGenericTypeDefinition && !types.ContainsKey(type.Name))
                        {
                            types[type.Name] = type;
                        }
                    }
                }
                typesByName = types;
            }
            Type found;
            if (!typesByName.TryGetValue(name, out found))
            {
                throw new CommandException("unknown type " + name);
            }
            return found;
        }

        /// <summary>
        /// Walks "Type.member[.member...]" and returns the owner of the last member and that member.
        /// With an object, the start is that object's component of Type; without one, a static
        /// member of Type, or else the first live component of Type.
        /// </summary>
        private static void ResolveLast(string objectName, string path, out object owner, out MemberInfo member)
        {
            // For "A.b.c" the owner is the value of A.b and the member is c; A is a type name
            // looked up by FindType.
            string[] parts = path.Split('.');
            if (parts.Length < 2 || parts.Any(p => p.Length == 0))
            {
                throw new CommandException("expected Type.member, not \"" + path + "\"");
            }
            Type type = FindType(parts[0]);
            object current;
            if (objectName != null)
            {
                GameObject go = FindObject(objectName, false);
                // Type GameObject means the object itself, not one of its components.
                if (type == typeof(GameObject))
                {
                    current = go;
                }
                else
                {
                    current = Components(go).FirstOrDefault(c => type.IsInstanceOfType(c));
                    if (current == null)
                    {
                        throw new CommandException("no component " + type.Name + " on " + Quote(objectName));
                    }
                }
            }
            else
            {
                // A static member is preferred; only when Type has none of that name is its first
                // component used.
                MemberInfo first = FindMember(type, parts[1], true);
                if (first != null)
                {
                    current = null;
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    current = FirstComponent(type);
                }
                else
                {
                    throw new CommandException("no static member " + parts[0] + "." + parts[1]);
                }
            }

            Type currentType = type;
            for (int i = 1; i < parts.Length; i++)
            {
                // After the first step current is never null, so later names are looked up as
                // instance members.
                MemberInfo next = FindMember(currentType, parts[i], current == null);
                if (next == null)
                {
                    throw new CommandException("no member " + currentType.Name + "." + parts[i]);
                }
                if (i == parts.Length - 1)
                {
                    owner = current;
                    member = next;
                    return;
                }
                current = GetValue(next, current);
                if (current == null)
                {
                    throw new CommandException(string.Join(".", parts, 0, i + 1) + " is null");
                }
                // The runtime type is used, so members declared on a subclass of the declared type
                // can be reached.
                currentType = current.GetType();
            }
            throw new CommandException("expected Type.member, not \"" + path + "\"");
        }

        private static object FirstComponent(Type type)
        {
            // Same rule as FindObject: the first match on an active object, else the first on an
            // inactive one, in Engine.AllObjects order.
            Component inactive = null;
            foreach (GameObject go in Engine.AllObjects)
            {
                if (go == null)
                {
                    continue;
                }
                foreach (Component c in Components(go))
                {
                    if (type.IsInstanceOfType(c))
                    {
                        if (go.activeInHierarchy)
                        {
                            return c;
                        }
                        if (inactive == null)
                        {
                            inactive = c;
                        }
                    }
                }
            }
            if (inactive == null)
            {
                throw new CommandException("no object has a " + type.Name);
            }
            return inactive;
        }

        /// <summary>
        /// A public field or property of that name (declared or inherited), else a non-public one;
        /// static members only when isStatic.
        /// </summary>
        private static MemberInfo FindMember(Type type, string name, bool isStatic)
        {
            BindingFlags scope = (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            // All public members, across the whole hierarchy, are tried before any non-public one.
            foreach (BindingFlags access in new[] { BindingFlags.Public, BindingFlags.NonPublic })
            {
                for (Type t = type; t != null; t = t.BaseType)
                {
                    // DeclaredOnly on each base type in turn reaches private members of base
                    // classes, which a lookup on the derived type alone does not return.
                    BindingFlags flags = scope | access | BindingFlags.DeclaredOnly;
                    if (isStatic)
                    {
                        // FlattenHierarchy adds public and protected statics of base types;
                        // private statics of a base are found when the walk reaches that base.
                        flags = scope | access;
                    }
                    // On each type a property is tried before a field; indexers are skipped.
                    PropertyInfo property = t.GetProperty(name, flags);
                    if (property != null && property.GetIndexParameters().Length == 0)
                    {
                        return property;
                    }
                    FieldInfo field = t.GetField(name, flags);
                    if (field != null)
                    {
                        return field;
                    }
                }
            }
            return null;
        }

        private static Type MemberType(MemberInfo member)
        {
            PropertyInfo property = member as PropertyInfo;
            return property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
        }

        private static object GetValue(MemberInfo member, object owner)
        {
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                if (property.GetMethod == null)
                {
                    throw new CommandException("member " + property.Name + " cannot be read");
                }
                return property.GetValue(owner);
            }
            return ((FieldInfo)member).GetValue(owner);
        }

        // ---- values ----

        private static string Format(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is UnityEngine.Object)
            {
                UnityEngine.Object unityObject = (UnityEngine.Object)value;
                return unityObject == null ? "null" : unityObject.name;
            }
            // Strings must come before the IEnumerable case, which would print them as a list of
            // characters.
            if (value is string)
            {
                // One line per show: line breaks inside a text are shown as \n.
                return ((string)value).Replace("\r", "").Replace("\n", "\\n");
            }
            // Numbers print with the invariant culture, e.g. 1.5, never 1,5.
            if (value is IFormattable)
            {
                return ((IFormattable)value).ToString(null, Invariant);
            }
            // Collections print as [a, b], each item by these same rules, nested ones recursively.
            IEnumerable sequence = value as IEnumerable;
            if (sequence != null)
            {
                List<string> items = new List<string>();
                foreach (object item in sequence)
                {
                    items.Add(Format(item));
                }
                return "[" + string.Join(", ", items) + "]";
            }
            return value.ToString();
        }

        /// <summary>
        /// Text to a value of the type: strings, numbers, bools, enums, "null", objects by name,
        /// "x,y[,z[,w]]" for vectors and colours, and any type with an implicit conversion from one of
        /// those (e.g. int to ObscuredInt).
        /// </summary>
        private static object ConvertValue(string text, Type type)
        {
            // For string and object the text is taken as it stands, so "null" stays the
            // four-letter text.
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            // "null" gives null only for reference and Nullable types; for other value types the
            // text goes on to the normal conversion.
            if (text == "null" && (!type.IsValueType || Nullable.GetUnderlyingType(type) != null))
            {
                return null;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                type = underlying;
            }
            try
            {
                if (type.IsEnum)
                {
                    return Enum.Parse(type, text, true);
                }
                if (type == typeof(bool))
                {
                    string lower = text.ToLowerInvariant();
                    // Besides 1/0 and on/off, bool.Parse takes true and false in any case.
                    if (lower == "1" || lower == "on") return true;
                    if (lower == "0" || lower == "off") return false;
                    return bool.Parse(text);
                }
                if (type.IsPrimitive || type == typeof(decimal))
                {
                    // "2.5" parses for a double, but is a bad value for an int.
                    return Convert.ChangeType(text, type, Invariant);
                }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException
                || e is InvalidCastException)
            {
                // Only parse errors become a bad-value message; other exceptions reach Execute.
                throw new CommandException("bad value \"" + text + "\" for " + type.Name);
            }
            if (type == typeof(GameObject))
            {
                return FindObject(text, false);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = FindObject(text, false);
                Component component = Components(go).FirstOrDefault(c => type.IsInstanceOfType(c));
                if (component == null)
                {
                    throw new CommandException("no component " + type.Name + " on " + Quote(text));
                }
                return component;
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                // "1,2", "1, 2, 3" and "(1,2,3,0.5)" are all read; a wrong count of numbers falls
                // through to the implicit conversions below.
                float[] numbers = ParseFloats(text);
                if (type == typeof(Vector2) && numbers != null && numbers.Length == 2)
                {
                    return new Vector2(numbers[0], numbers[1]);
                }
                if (type == typeof(Vector3) && numbers != null && numbers.Length == 3)
                {
                    return new Vector3(numbers[0], numbers[1], numbers[2]);
                }
                if (type == typeof(Color) && numbers != null && (numbers.Length == 3 || numbers.Length == 4))
                {
                    // Alpha is 1 when only three numbers are given.
                    return new Color(numbers[0], numbers[1], numbers[2], numbers.Length == 4 ? numbers[3] : 1f);
                }
            }
            // Sources are tried in this order and the first whose text parses wins: "3" uses an
            // int conversion before a float one. string is last because it always succeeds.
            Type[] sources = { typeof(int), typeof(long), typeof(float), typeof(double), typeof(bool), typeof(string) };
            foreach (Type source in sources)
            {
                MethodInfo conversion = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type
                        && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == source);
                if (conversion == null)
                {
                    continue;
                }
                object converted;
                try
                {
                    converted = ConvertValue(text, source);
                }
                catch (CommandException)
                {
                    // Text that does not parse as this source moves on to the next.
                    continue;
                }
                return conversion.Invoke(null, new[] { converted });
            }
            throw new CommandException("bad value \"" + text + "\" for " + type.Name);
        }

        private static float[] ParseFloats(string text)
        {
            // Only parentheses and spaces at the ends are trimmed; any part that is not a number
            // makes the result null, e.g. "1,,2".
            string[] parts = text.Trim('(', ')', ' ').Split(',');
            float[] numbers = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, Invariant, out numbers[i]))
                {
                    return null;
                }
            }
            return numbers;
        }

        // ---- parsing ----

        /// <summary>
        /// Splits on white space; "double quotes" keep spaces inside one argument.
        /// </summary>
        private static List<string> Split(string line)
        {
            List<string> parts = new List<string>();
            StringBuilder current = null;
            bool quoted = false;
            foreach (char c in line)
            {
                // Inside quotes every character is kept and the next quote always ends the
                // quoting; there is no escape.
                if (quoted)
                {
                    if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        current.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                    // The builder starts at the opening quote, so "" gives an empty argument, and
                    // text joins across quotes: a"b c"d is the one argument ab cd.
                    if (current == null)
                    {
                        current = new StringBuilder();
                    }
                }
                else if (char.IsWhiteSpace(c))
                {
                    if (current != null)
                    {
                        parts.Add(current.ToString());
                        current = null;
                    }
                }
                else
                {
                    if (current == null)
                    {
                        current = new StringBuilder();
                    }
                    current.Append(c);
                }
            }
            if (quoted)
            {
                // Execute reports this and runs no command for the line.
                throw new FormatException("unclosed quote in: " + line);
            }
            if (current != null)
            {
                parts.Add(current.ToString());
            }
            return parts;
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        private static void Usage(bool ok, string usage)
        {
            if (!ok)
            {
                throw new CommandException("usage: " + usage);
            }
        }

        /// <summary>
        /// Execute prints these messages as they stand; they never end the session.
        /// </summary>
        private class CommandException : Exception
        {
            public CommandException(string message) : base(message)
            {
            }
        }
    }
}
