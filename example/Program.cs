// The Unity player's part: registers the two scenes, loads scene 0 and plays a command script
// (file named on the command line, else standard input), one command a line, '#' starts a comment (#RRGGBB is a colour):
//   call Type[.n].Method args…   invoke a public method on the n-th (0-based) active instance (an inactive one
//                                when none is active), as a button's persistent call does; args parsed by the
//                                parameter types (int/float/bool/string/enum; pointer event data made up)
//   call Type[.n].path[.Method]  the same through fields/properties, list indexes, child indexes of a Transform and
//                                component names (Foo.buttons.1.EventTrigger.OnPointerEnter); a path ending on a
//                                Button/Toggle clicks it (refused when not interactable)
//   type Type[.n].field text     type into that TMP_InputField and end the edit (onSubmit, onEndEdit)
//   pick Type[.n].field index    TMP_Dropdown value / Toggle or UISwitcher isOn (0/1) / Slider value / ColorPicker
//                                colour (#RRGGBB)
//   key KeyCode | wait seconds | mouse x y | mouseat Type[.n] | click [button] | scroll amount | file path
//   print Type[.n][.field]…      the active texts under those objects (or those values), on one line
// After each command one frame runs. Only Debug.LogError/LogException/Assert and `print` reach the console;
// -v (or EXAMPLE_VERBOSE=1) also echoes the commands and every Debug.Log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Program
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void RegisterScenes()
        {
            UnityHost.RegisterScene(0, "Menu", SceneBuilder.Scene(MenuScene.Build));
            UnityHost.RegisterScene(1, "Game", SceneBuilder.Scene(GameScene.Build));
        }

        public static int Main(string[] args)
        {
            bool verbose = args.Contains("-v") || SceneBuilder.verbose;
            var script = args.FirstOrDefault(a => a != "-v");
            Debug.echoToConsole = false;
            var repeats = new Dictionary<string, int>(); // a message seen before is counted, not printed again
            Debug.onLog += (type, text) =>
            {
                if (!verbose && type != LogType.Error && type != LogType.Exception && type != LogType.Assert) return;
                if (!verbose && repeats.TryGetValue(text, out int n)) { repeats[text] = n + 1; return; }
                repeats[text] = 0;
                Console.WriteLine($"{type}: {text}");
            };
            RegisterScenes();
            UnityHost.LoadScene(0);
            UnityHost.Frame();
            var input = script != null ? new StreamReader(script) : Console.In;
            for (string line; (line = input.ReadLine()) != null;)
            {
                line = Regex.Replace(line, @"(^|\s)#(?![0-9A-Fa-f]{6}\b).*", "").Trim(); // #RRGGBB is a colour
                if (line.Length == 0) continue;
                if (verbose) Console.WriteLine("> " + line);
                try { Run(line); }
                catch (Exception e)
                {
                    if (e is TargetInvocationException { InnerException: not null } t) e = t.InnerException;
                    if (e is CommandException) Console.WriteLine($"! {line}: {e.Message}");
                    else Debug.LogException(e);
                }
                UnityHost.Frame();
            }
            foreach (var (text, n) in repeats.Where(r => r.Value > 0))
                Console.WriteLine($"(came {n} more times: {string.Join(" ", text.Split('\n').Take(2).Select(l => l.Trim()))})");
            return 0;
        }

        sealed class CommandException : Exception { public CommandException(string m) : base(m) { } }

        /// <summary>Runs one command line (the frame after it is the caller's).</summary>
        public static void Run(string line)
        {
            var parts = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
            var words = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (cmd)
            {
                case "call":
                {
                    var (target, path) = Resolve(words[0]);
                    var segs = path.Split('.', StringSplitOptions.RemoveEmptyEntries);
                    var owner = segs.Length > 0 ? Walk(target, segs.SkipLast(1)) : null;
                    if (owner != null && owner.GetType().GetMethods().Any(x => x.Name == segs[^1])) Invoke(owner, segs[^1], arg);
                    else if (Walk(target, segs) switch // a clicked button or toggle
                             {
                                 UnityEngine.EventSystems.ISubmitHandler x => x,
                                 Component c => c.GetComponents<UnityEngine.EventSystems.ISubmitHandler>().OrderBy(x => x is UnityEngine.UI.Selectable ? 0 : 1).FirstOrDefault(),
                                 _ => null,
                             } is UnityEngine.EventSystems.ISubmitHandler h)
                    {
                        if (h is UnityEngine.UI.Selectable s && !s.IsInteractable()) throw new CommandException($"{words[0]} is not interactable");
                        h.OnSubmit(null);
                    }
                    else throw new CommandException($"no method {segs.LastOrDefault()} there");
                    break;
                }
                case "type":
                {
                    var field = Field<TMPro.TMP_InputField>(words[0]);
                    field.ActivateInputField();
                    field.text = arg;
                    field.onSubmit.Invoke(field.text);
                    field.DeactivateInputField();
                    break;
                }
                case "pick":
                {
                    var o = Field<Component>(words[0]);
                    if (o is HSVPicker.ColorPicker picker) // a colour picked in the picker
                    {
                        picker.AssignColor(ColorUtility.TryParseHtmlString(arg, out var color) ? color : throw new CommandException($"'{arg}' is not a colour (#RRGGBB)"));
                        break;
                    }
                    float v = (float)Parse(arg, typeof(float));
                    switch (o)
                    {
                        case TMPro.TMP_Dropdown d: d.value = (int)v; break;
                        case UnityEngine.UI.Toggle t: t.isOn = v != 0; break;
                        case UISwitcher.UISwitcher s: s.isOn = v != 0; break;
                        case UnityEngine.UI.Slider s: s.value = v; break;
                        default: throw new CommandException($"{o.GetType().Name} is not a dropdown, toggle, slider or colour picker");
                    }
                    break;
                }
                case "key": UnityHost.PressKey((KeyCode)Parse(rest, typeof(KeyCode))); break;
                case "wait": UnityHost.Run((float)Parse(rest, typeof(float))); break;
                case "mouse":
                    UnityHost.mousePosition = new Vector3((float)Parse(words[0], typeof(float)), (float)Parse(arg, typeof(float)), 0);
                    break;
                case "mouseat":
                {
                    var cam = Camera.main ?? throw new CommandException("no main camera");
                    var p = cam.WorldToScreenPoint(Field<Object>(rest) switch { GameObject g => g.transform.position, Component c => c.transform.position, _ => default });
                    UnityHost.mousePosition = new Vector3(p.x, p.y, 0);
                    break;
                }
                case "click": UnityHost.PressMouse(rest.Length > 0 ? (int)Parse(rest, typeof(int)) : 0); break;
                case "scroll": UnityHost.Scroll((float)Parse(rest, typeof(float))); break;
                case "file": SFB.StandaloneFileBrowser.SetNextPaths(Path.GetFullPath(rest)); break;
                case "print":
                    Console.WriteLine($"{rest}: " + string.Join(" | ", rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).SelectMany(a =>
                    {
                        var o = Field<object>(a);
                        if (!(o is GameObject || o is Component)) return new[] { Convert.ToString(o, Inv) }; // a plain value
                        var go = o is GameObject g ? g : ((Component)o).gameObject;
                        return !go.activeInHierarchy ? new[] { "(hidden)" } : go.GetComponentsInChildren<Component>().Select(c => c switch
                        {
                            TMPro.TMP_Text t => t.text, TMPro.TMP_InputField f => f.text, UnityEngine.UI.Text t => t.text,
                            TMPro.TMP_Dropdown d => d.value < d.options.Count ? d.options[d.value].text : null, _ => null,
                        });
                    }).Select(Plain).Where(t => t.Length > 0)));
                    break;
                default: throw new CommandException("unknown command");
            }
        }

        /// <summary>Text as the screen shows it: icons as *, other rich-text tags dropped, lines joined.</summary>
        static string Plain(string s) => Regex.Replace(Regex.Replace(Regex.Replace(s ?? "", "<sprite[^>]*>", "*"), "<[^>]*>", ""), @"\s*\n\s*", " / ").Trim();

        /// <summary>"Type[.n][.member…]": the n-th active instance of Type and the member path after it.</summary>
        static (object target, string member) Resolve(string address)
        {
            var segs = address.Split('.');
            for (int k = 1; k <= segs.Length; k++)
            {
                var type = FindType(string.Join(".", segs.Take(k)));
                if (type == null) continue;
                int n = 0;
                if (k < segs.Length && int.TryParse(segs[k], out n)) k++;
                var all = Object.FindObjectsByType(type, FindObjectsInactive.Exclude, FindObjectsSortMode.None);
                if (all.Length == 0) // a persistent call may target an inactive object
                    all = Object.FindObjectsByType(type, FindObjectsInactive.Include, FindObjectsSortMode.None);
                if (n >= all.Length) throw new CommandException($"no active {type.Name} #{n} ({all.Length} active)");
                return (all[n], string.Join(".", segs.Skip(k)));
            }
            throw new CommandException($"no type in '{address}'");
        }

        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out var t)) return t;
            var asms = new[] { typeof(SingletonBehaviour<>).Assembly, typeof(Object).Assembly };
            t = asms.SelectMany(a => a.GetTypes()).Where(x => typeof(Object).IsAssignableFrom(x))
                .FirstOrDefault(x => x.FullName == name || x.Name == name);
            return s_types[name] = t;
        }

        /// <summary>The object an address names: the instance itself, or the value of its field path.</summary>
        static T Field<T>(string address) where T : class
        {
            var (o, path) = Resolve(address);
            o = Walk(o, path.Split('.', StringSplitOptions.RemoveEmptyEntries));
            return o as T ?? throw new CommandException($"{address} is a {o.GetType().Name}, not a {typeof(T).Name}");
        }

        /// <summary>Follows fields/properties (and list indexes) from o.</summary>
        static object Walk(object o, IEnumerable<string> names)
        {
            foreach (var name in names)
            {
                if (int.TryParse(name, out int i) && o is System.Collections.IList list)
                    o = i < list.Count ? list[i] : throw new CommandException($"no element {i} ({list.Count})");
                else if (int.TryParse(name, out i) && o is Transform tr)   // a child by sibling index
                    o = i < tr.childCount ? tr.GetChild(i) : throw new CommandException($"no child {i} ({tr.childCount})");
                else if (FindMember(o.GetType(), name) is MemberInfo f)
                    o = f is FieldInfo fi ? fi.GetValue(o) : ((PropertyInfo)f).GetValue(o);
                else if (o is Component c && FindType(name) is Type ct && typeof(Component).IsAssignableFrom(ct))
                    o = c.GetComponent(ct);     // a component of the same object: Button.0.EventTrigger
                else throw new CommandException($"{o.GetType().Name} has no field {name}");
                if (o == null || (o is Object uo && !uo)) throw new CommandException($"{name} is empty");
            }
            return o;
        }

        static MemberInfo FindMember(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                const BindingFlags b = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                if (((MemberInfo)t.GetField(name, b) ?? t.GetProperty(name, b)) is MemberInfo m) return m;
            }
            return null;
        }

        static void Invoke(object target, string method, string arg)
        {
            var tokens = Tokens(arg);
            var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == method)
                .OrderBy(x => Math.Abs(x.GetParameters().Length - tokens.Count))
                .FirstOrDefault(x => x.GetParameters().Count(p => !p.IsOptional && !IsEventData(p.ParameterType)) <= tokens.Count
                                     && (x.GetParameters().Length >= tokens.Count || x.GetParameters().LastOrDefault()?.ParameterType == typeof(string)))
                ?? throw new CommandException($"{target.GetType().Name} has no public {method} taking {tokens.Count} argument(s)");
            var ps = m.GetParameters();
            if (ps.Length > 0 && tokens.Count > ps.Length) // the last string parameter takes the rest of the line
                tokens = tokens.Take(ps.Length - 1).Append(string.Join(" ", tokens.Skip(ps.Length - 1))).ToList();
            var values = ps.Select((p, i) => i < tokens.Count ? Parse(tokens[i], p.ParameterType)
                : p.IsOptional ? p.DefaultValue : Pointer(target)).ToArray();
            m.Invoke(target, values);
        }

        /// <summary>A pointer event over the target's object, as the EventSystem's raycast would report it.</summary>
        static UnityEngine.EventSystems.PointerEventData Pointer(object target)
        {
            var go = (target as Component)?.gameObject;
            return new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current)
                { pointerEnter = go, pointerCurrentRaycast = new UnityEngine.EventSystems.RaycastResult { gameObject = go } };
        }

        /// <summary>A pointer event (hover, click) needs no argument: the handler gets a fresh one.</summary>
        static bool IsEventData(Type t) => t.IsAssignableFrom(typeof(UnityEngine.EventSystems.PointerEventData));

        static List<string> Tokens(string s) =>
            Regex.Matches(s, "\"([^\"]*)\"|(\\S+)").Select(x => x.Groups[1].Success ? x.Groups[1].Value : x.Groups[2].Value).ToList();

        static object Parse(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.TryParse(t, s, true, out var e) ? e : throw new CommandException($"'{s}' is not a {t.Name}");
            try { return t == typeof(bool) ? s == "1" || (s != "0" && bool.Parse(s)) : Convert.ChangeType(s, t, Inv); }
            catch (FormatException) { throw new CommandException($"'{s}' is not a {t.Name}"); }
        }
    }
}
