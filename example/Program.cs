// The start. Does the host's part and no more: loads the plugin as BepInEx's chainloader does,
// then plays the game and its player from typed host events on standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// Members of any visibility, static or instance, so that call, get and let reach private
    /// members as well as public ones.
    /// </summary>
    private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    private static Assembly[] _assemblies;

    static void Main(string[] args)
    {
        // The config path is set before the plugin component is added, because BaseUnityPlugin's
        // constructor reads Paths.ConfigPath to place its .cfg file.
        string gameFolder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
        Paths.ConfigPath = Path.Combine(gameFolder, "BepInEx", "config");
        Game.Boot();

        // The plugin class is found by its BepInPlugin attribute and added to a new, persistent GameObject.
        Assembly pluginAssembly = Assembly.Load("GfxPlugin");
        _assemblies = new[] { typeof(Engine).Assembly, pluginAssembly };
        // The first type deriving from BaseUnityPlugin and carrying BepInPlugin; with none, First
        // throws here, outside the input loop's catch, and the program ends.
        Type plugin = pluginAssembly.GetTypes().First(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && t.IsDefined(typeof(BepInPlugin)));
        var manager = new GameObject("BepInEx_Manager");
        UnityEngine.Object.DontDestroyOnLoad(manager);
        manager.AddComponent(plugin);

        SceneManager.LoadScene(Game.FirstScene);
        Engine.Frame();
        // Reads until end of input; a failing line is reported as "? line: message", using the
        // inner exception's message when reflection wrapped it, and the loop goes on.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try { Run(line.Trim()); }
            catch (Exception e) { Console.WriteLine("? " + line.Trim() + ": " + (e.InnerException ?? e).Message); }
        }
        Engine.Quit();
    }

    private static void Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return;
        // The verb is the text before the first space and rest the trimmed remainder: "frame 3"
        // gives verb "frame" and rest "3".
        string verb = line.Split(' ')[0], rest = line.Substring(verb.Length).Trim();
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (verb)
        {
            // With no count one frame runs; "frame 3" runs three.
            case "frame": for (int n = rest.Length > 0 ? int.Parse(rest) : 1; n > 0; n--) Engine.Frame(); break;
            case "key": Engine.Press(Enum.Parse<KeyCode>(rest)); break;
            case "click": Engine.Click(rest); break;
            // The name is the text before the first '=' and the value everything after it, so "set
            // a = b=c" sets a to "b=c".
            case "set": Engine.Set(rest.Split('=')[0].Trim(), rest.Substring(rest.IndexOf('=') + 1).Trim()); break;
            case "scene": SceneManager.LoadScene(rest); break;
            case "show":
                foreach (DrawnControl d in Engine.Drawn) Console.WriteLine(d);
                foreach (var r in Engine.Rendered) Console.WriteLine(r.Key.name + ": " + r.Value);
                break;
            case "call":
            {
                Type type = TypeOf(words[0], out string name);
                // Overloads are told apart only by name and parameter count; the first match is
                // taken.
                MethodInfo m = type.GetMethods(Any).First(x => x.Name == name && x.GetParameters().Length == words.Length - 1);
                object[] args = m.GetParameters().Select((p, i) => To(words[i + 1], p.ParameterType)).ToArray();
                m.Invoke(m.IsStatic ? null : UnityEngine.Object.FindObjectsOfType(type).First(), args);
                break;
            }
            case "get":
            case "let":
            {
                Type type = TypeOf(rest.Split('=')[0].Trim(), out string name);
                MemberInfo m = type.GetMember(name, Any).First(x => x is FieldInfo || x is PropertyInfo);
                var f = m as FieldInfo; var p = m as PropertyInfo;
                bool isStatic = f != null ? f.IsStatic : p.GetMethod.IsStatic;
                // A static member gets one null target; an instance member is read or set on every
                // object of the type.
                object[] targets = isStatic ? new object[] { null } : UnityEngine.Object.FindObjectsOfType(type);
                foreach (object o in targets)
                {
                    if (verb == "let")
                    {
                        object v = To(rest.Substring(rest.IndexOf('=') + 1).Trim(), f != null ? f.FieldType : p.PropertyType);
                        if (f != null) f.SetValue(o, v); else p.SetValue(o, v);
                    }
                    else Console.WriteLine((o == null ? type.Name : ((UnityEngine.Object)o).name) + "." + name + " = " + (f != null ? f.GetValue(o) : p.GetValue(o)));
                }
                break;
            }
            default: throw new ArgumentException("unknown host event '" + verb + "'");
        }
    }

    // "Type.Member": the type by its name or full name, from the engine, the game or the plugin.
    private static Type TypeOf(string typeAndMember, out string member)
    {
        // Split at the last dot, so "ECM.Components.MouseLook.lateralSensitivity" gives type name
        // "ECM.Components.MouseLook", found by its full name; text with no dot makes Substring
        // throw.
        int dot = typeAndMember.LastIndexOf('.');
        string typeName = typeAndMember.Substring(0, dot);
        member = typeAndMember.Substring(dot + 1);
        return _assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName || t.FullName == typeName)
            ?? throw new ArgumentException("no type " + typeName);
    }

    private static object To(string text, Type type)
    {
        // Enum names match ignoring case; other values go through Convert.ChangeType with the
        // invariant culture, so "0.5" reads as a half whatever the machine's locale.
        return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
