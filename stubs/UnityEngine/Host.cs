// The host's part of the engine stand-in, for the example and the tests: find an object by its
// path, tap it, type into it, drag a list, send a native message, set the network state, call a
// static or singleton member by name with literal arguments, and print the active hierarchy with
// what each object shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>
        /// The active object at a path from a root ("Canvas/Register/RegisterBtn"); "name[2]" takes the
        /// third active child of that name. Null when there is none.
        /// </summary>
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> level = Roots().Select(r => r.transform);
            Transform found = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                string name = part;
                int index = 0;
                int open = part.LastIndexOf('[');
                if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
                    name = part.Substring(0, open);
                found = level.Where(t => t.name == name && t.gameObject.activeSelf && !t.gameObject.destroyed).Skip(index).FirstOrDefault();
                if (found == null) return null;
                level = found.children;
            }
            return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
        }

        static GameObject Need(string path)
        {
            GameObject go = Find(path);
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }

        static void Raise(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }

        /// <summary>A tap: the pointer handlers, then the Button's onClick when it is active and interactable, or a Toggle's flip.</summary>
        public static void Tap(string path)
        {
            GameObject go = Need(path);
            var ev = new PointerEventData { position = go.transform.position, pressPosition = go.transform.position, pointerPress = go };
            // Handlers run only on the tapped object's own components; in Unity's event system, an
            // event that the pressed object has no handler for goes up to the nearest parent that
            // has one.
            foreach (var h in go.GetComponents<IPointerDownHandler>()) Raise(() => h.OnPointerDown(ev));
            foreach (var h in go.GetComponents<IPointerUpHandler>()) Raise(() => h.OnPointerUp(ev));
            foreach (var h in go.GetComponents<IPointerClickHandler>()) Raise(() => h.OnPointerClick(ev));
            foreach (Selectable s in go.GetComponents<Selectable>())
            {
                if (!s.enabled || !s.interactable) { Debug.Log("Tap: " + path + " is not interactable"); continue; }
                if (s is Button b) Raise(() => b.onClick.Invoke());
                if (s is Toggle t) Raise(() => t.isOn = !t.isOn);
            }
        }

        /// <summary>Sets an InputField's text (raising onValueChanged), then ends the edit (onEndEdit).</summary>
        public static void Type(string path, string text)
        {
            InputField field = Need(path).GetComponents<InputField>().FirstOrDefault();
            if (field == null) throw new ArgumentException("no InputField at " + path);
            Raise(() => field.text = text);
            Raise(() => field.onEndEdit.Invoke(field.text));
        }

        /// <summary>Drags a list up (dy &gt; 0) or down: begin, one drag by dy, end, on the object's drag handlers.</summary>
        public static void Drag(string path, float dy)
        {
            GameObject go = Need(path);
            Vector2 at = go.transform.position;
            var ev = new PointerEventData { position = at, pressPosition = at };
            // Begin, drag and end all go at once to this object alone, with no drag threshold;
            // Unity starts a drag only after the pointer moves past the event system's threshold,
            // and sends it to the nearest object up the hierarchy that has a drag handler.
            foreach (var h in go.GetComponents<IBeginDragHandler>()) Raise(() => h.OnBeginDrag(ev));
            ev.delta = new Vector2(0, dy);
            ev.position = at + ev.delta;
            foreach (var h in go.GetComponents<IDragHandler>()) Raise(() => h.OnDrag(ev));
            foreach (var h in go.GetComponents<IEndDragHandler>()) Raise(() => h.OnEndDrag(ev));
        }

        /// <summary>UnitySendMessage: a native callback calls a method by name on the named active object.</summary>
        public static void UnitySendMessage(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) { Debug.LogError("UnitySendMessage: no active object " + objectName); return; }
            go.SendMessage(method, arg);
        }

        public static void SetNetwork(bool on)
        {
            Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        }

        // ---------- call ----------

        /// <summary>
        /// Evaluates a chain such as PanelManager.Instance.OpenPanel(86) or
        /// Singleton&lt;DubbingManager&gt;.Instance.Init(): a type (or new Type(...)), then its static members and the
        /// members of what they return; arguments are JSON literals, a hierarchy path where a Transform or
        /// GameObject is expected, and a text to print where a callback is expected.
        /// </summary>
        public static object Call(string expression)
        {
            var assign = SplitTop(expression, '=');
            if (assign.Count == 2) return Assign(assign[0].Trim(), assign[1].Trim());
            var segments = SplitChain(expression.Trim());
            object current = null;
            Type type = null;
            int i = 0;
            if (segments[0].name.StartsWith("new "))
            {
                current = New(segments[0].name.Substring(4).Trim(), segments[0].args);
                type = current.GetType();
                i = 1;
            }
            for (int n = 1; n <= segments.Count && type == null; n++)
            {
                if (segments[n - 1].args != null) break;
                type = ResolveType(string.Join(".", segments.Take(n).Select(s => s.generics == null ? s.name : s.name + "<" + s.generics + ">")));
                if (type != null) i = n;
            }
            if (type == null) throw new ArgumentException("no type in " + expression);
            for (; i < segments.Count; i++)
            {
                var s = segments[i];
                bool isStatic = current == null;
                Type on = isStatic ? type : current.GetType();
                BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
                if (s.args == null)
                {
                    PropertyInfo p = on.GetProperty(s.name, flags);
                    FieldInfo f = p == null ? on.GetField(s.name, flags) : null;
                    if (p == null && f == null) throw new ArgumentException("no member " + s.name + " on " + on.Name);
                    current = p != null ? p.GetValue(current) : f.GetValue(current);
                }
                else current = Invoke(on, current, s, flags);
                if (current == null && i < segments.Count - 1) throw new ArgumentException(s.name + " gave null");
            }
            return current;
        }

        /// <summary>
        /// Sets what the caller's code would set, e.g. GlobalVars.currReadBook = new BookObject("b1")
        /// or ARPagesController.Instance.currPageIndex = 2: a JSON literal, or new Type(JSON literals).
        /// </summary>
        static object Assign(string target, string value)
        {
            int dot = target.LastIndexOf('.');
            string ownerExpr = target.Substring(0, dot), name = target.Substring(dot + 1);
            object owner = Call(ownerExpr);
            Type on = owner != null ? owner.GetType() : ResolveType(ownerExpr);
            BindingFlags flags = BindingFlags.Public | (owner == null ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            PropertyInfo p = on.GetProperty(name, flags);
            FieldInfo f = p == null ? on.GetField(name, flags) : null;
            if (p == null && f == null) throw new ArgumentException("no member " + name + " on " + on.Name);
            object result;
            if (value.StartsWith("new "))
            {
                var s = SplitChain(value.Substring(4))[0];
                result = New(s.name, s.args);
            }
            else result = ToParameter(JArray.Parse("[" + value + "]")[0], p != null ? p.PropertyType : f.FieldType);
            if (p != null) p.SetValue(owner, result); else f.SetValue(owner, result);
            return null;
        }

        /// <summary>new Type(JSON literals): the constructor with as many parameters.</summary>
        static object New(string name, string literals)
        {
            JArray args = JArray.Parse("[" + literals + "]");
            ConstructorInfo c = ResolveType(name).GetConstructors().First(k => k.GetParameters().Length == args.Count);
            return c.Invoke(c.GetParameters().Select((q, k) => ToParameter(args[k], q.ParameterType)).ToArray());
        }

        static object Invoke(Type on, object target, (string name, string generics, string args) s, BindingFlags flags)
        {
            JArray args = JArray.Parse("[" + s.args + "]");
            Type[] typeArgs = s.generics == null ? new Type[0] : SplitTop(s.generics, ',').Select(g => ResolveType(g.Trim()) ?? throw new ArgumentException("no type " + g)).ToArray();
            foreach (MethodInfo m in on.GetMethods(flags).Where(m => m.Name == s.name))
            {
                MethodInfo method = m;
                if (typeArgs.Length > 0)
                {
                    if (!m.IsGenericMethodDefinition || m.GetGenericArguments().Length != typeArgs.Length) continue;
                    method = m.MakeGenericMethod(typeArgs);
                }
                ParameterInfo[] ps = method.GetParameters();
                if (args.Count > ps.Length || ps.Skip(args.Count).Any(p => !p.IsOptional)) continue;
                object[] values;
                try { values = ps.Select((p, k) => k < args.Count ? ToParameter(args[k], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch (Exception) { continue; }
                try { return method.Invoke(target, values); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            }
            throw new ArgumentException("no method " + s.name + " on " + on.Name + " for (" + s.args + ")");
        }

        static object ToParameter(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null) return null;
            if (typeof(JToken).IsAssignableFrom(type)) return token.ToObject(type);
            if (type == typeof(string) && token.Type != JTokenType.String) throw new FormatException();
            if ((type == typeof(Transform) || type == typeof(GameObject)) && token.Type == JTokenType.String)
            {
                // A hierarchy path from a root; a missing child is what the page's prefab would hold.
                string[] parts = ((string)token).Split(new[] { '/' }, 2);
                Transform t = Need(parts[0]).transform;
                t = parts.Length > 1 ? t.Find(parts[1]) : t;
                return type == typeof(Transform) ? (object)t : t.gameObject;
            }
            // A callback: prints the text when called.
            if (type == typeof(Action) && token.Type == JTokenType.String) return (Action)(() => Debug.Log((string)token));
            return token.ToObject(type);
        }

        static List<(string name, string generics, string args)> SplitChain(string expression)
        {
            var segments = new List<(string, string, string)>();
            foreach (string part in SplitTop(expression, '.'))
            {
                string name = part, generics = null, args = null;
                int paren = TopIndex(part, '(');
                if (paren >= 0) { args = part.Substring(paren + 1, part.LastIndexOf(')') - paren - 1); name = part.Substring(0, paren); }
                int angle = name.IndexOf('<');
                if (angle >= 0) { generics = name.Substring(angle + 1, name.LastIndexOf('>') - angle - 1); name = name.Substring(0, angle); }
                segments.Add((name.Trim(), generics, args));
            }
            return segments;
        }

        /// <summary>Splits on the separator outside brackets and string literals.</summary>
        static List<string> SplitTop(string s, char separator)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; continue; }
                if (c == '"') quoted = true;
                else if ("(<[{".IndexOf(c) >= 0) depth++;
                else if (")>]}".IndexOf(c) >= 0) depth--;
                else if (c == separator && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        static int TopIndex(string s, char c)
        {
            int depth = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == c && depth == 0) return i;
                if (s[i] == '<') depth++;
                else if (s[i] == '>') depth--;
            }
            return -1;
        }

        static Type ResolveType(string name)
        {
            int angle = name.IndexOf('<');
            if (angle >= 0)
            {
                Type[] args = SplitTop(name.Substring(angle + 1, name.LastIndexOf('>') - angle - 1), ',').Select(a => ResolveType(a.Trim())).ToArray();
                if (args.Any(a => a == null)) return null;
                Type def = ResolveType(name.Substring(0, angle) + "`" + args.Length);
                return def?.MakeGenericType(args);
            }
            var builtIn = new Dictionary<string, Type> { { "int", typeof(int) }, { "string", typeof(string) }, { "bool", typeof(bool) }, { "float", typeof(float) } };
            if (builtIn.TryGetValue(name, out Type b)) return b;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name);
                if (t != null) return t;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                Type t = types.FirstOrDefault(x => x.Name == name && x.IsPublic);
                if (t != null) return t;
            }
            return null;
        }

        // ---------- show ----------

        /// <summary>The active hierarchy below the path (all roots when null), one object a line with what it shows.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                foreach (GameObject r in Roots()) if (r.activeSelf) Show(r, 0, sb);
            }
            else Show(Need(path), 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            foreach (Component c in go.components)
            {
                string d = Describe(c);
                if (d != null) sb.Append(' ').Append(d);
            }
            sb.AppendLine();
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1, sb);
        }

        static string Describe(Component c)
        {
            string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
            switch (c)
            {
                case Transform _: return null;
                case Text t: return "\"" + t.text.Replace("\n", "\\n") + "\"";
                case InputField i: return "[input \"" + i.text + "\"]";
                case Image i: return "[image" + (i.sprite != null ? " " + i.sprite.name : "") + (i.type == Image.Type.Filled || i.fillAmount < 1 ? " fill=" + F(i.fillAmount) : "") + "]";
                case RawImage r: return "[raw" + (r.texture != null ? " " + r.texture.name : "") + "]";
                case Toggle t: return "[toggle " + (t.isOn ? "on" : "off") + "]";
                case Slider s: return "[slider " + F(s.value) + "]";
                case Button b: return b.interactable ? "[button]" : "[button disabled]";
                case Behaviour b when b.GetType().Assembly != typeof(Object).Assembly: return "<" + b.GetType().Name + (b.enabled ? "" : " off") + ">";
                default: return null;
            }
        }
    }
}
