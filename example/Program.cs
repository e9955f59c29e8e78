// The host: builds the main scene, then runs commands, one a line, from a file (first argument) or
// standard input. Blank lines and lines starting with # are skipped; each command is echoed as "> ...".
//   press PATH | release PATH       a button control, e.g. press <Keyboard>/e
//   set PATH X [Y]                  a value or 2D control, e.g. set <Mouse>/delta 0 -25, set <Keyboard>/wasd 0 1
//   run N                           N frames of 0.02 s
//   call OBJECT METHOD [ARGS]       a public method of a component of OBJECT (or of the GameObject),
//                                   e.g. call IgniteAllButton IgniteAll, call SensitivitySlider set_value 2.5;
//                                   OBJECT is a name or a path suffix like CakesGrid/InventoryItemSlot(Clone);
//                                   METHOD may be Type.Method to pick one component, e.g. DestroyItDestructibleWrapper.ApplyDamage;
//                                   a PointerEventData parameter is filled in; a returned value is printed
//   event NAME                      a Doozy game event, as a UI button sends it, e.g. event ShowIngameMenuId
//   show [OBJECT]                   the active hierarchy and what is on screen (see Show.cs)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        SceneBuilder.Build();
        var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                Execute(Tokenize(line));
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("error: " + e.Message);
            }
        }
        return 0;
    }

    static void Execute(List<string> t)
    {
        string Arg(int i) => i < t.Count ? t[i] : throw new ArgumentException($"'{t[0]}' needs more arguments");
        switch (t[0])
        {
            case "press": InputDevices.Press(Arg(1)); break;
            case "release": InputDevices.Release(Arg(1)); break;
            case "set": InputDevices.Set(Arg(1), new Vector2(Num(Arg(2)), t.Count > 3 ? Num(t[3]) : 0f)); break;
            case "run":
                var frames = int.Parse(Arg(1), Inv);
                for (var i = 0; i < frames; i++) EngineLoop.RunFrame();
                break;
            case "call": Call(Arg(1), Arg(2), t.Skip(3).ToArray()); break;
            case "event": Doozy.Engine.GameEventMessage.SendEvent(Arg(1)); break;
            case "show":
                if (t.Count > 1) Show.Subtree(FindObject(t[1]));
                else Show.All();
                break;
            default: throw new ArgumentException($"unknown command '{t[0]}'");
        }
    }

    static float Num(string s) => float.Parse(s, Inv);

    // Splits on spaces; double quotes keep a name with spaces together.
    static List<string> Tokenize(string line)
    {
        var tokens = new List<string>();
        var current = new StringBuilder();
        bool quoted = false, any = false;
        foreach (var c in line)
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (any) tokens.Add(current.ToString());
                current.Clear();
                any = false;
            }
            else { current.Append(c); any = true; }
        }
        if (any) tokens.Add(current.ToString());
        return tokens;
    }

    // First active match, else the first live one; "A/B" matches B whose parent is A.
    public static GameObject FindObject(string path)
    {
        var parts = path.Split('/');
        bool Matches(GameObject go)
        {
            var tr = go.transform;
            for (var i = parts.Length - 1; i >= 0; i--, tr = tr.parent)
                if (tr is null || tr.name != parts[i]) return false;
            return true;
        }
        var found = EngineLoop.AllGameObjects.Where(Matches).ToList();
        return found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault()
            ?? throw new ArgumentException($"no object '{path}'");
    }

    static void Call(string objectName, string methodName, string[] args)
    {
        var go = FindObject(objectName);
        // "Type.Method" picks the component of that type when several have the method.
        var dot = methodName.LastIndexOf('.');
        var typeName = dot > 0 ? methodName.Substring(0, dot) : null;
        methodName = methodName.Substring(dot + 1);
        var targets = go.GetComponents<Component>().Cast<object>().Append(go).Where(c => typeName == null || c.GetType().Name == typeName);
        foreach (var target in targets)
            foreach (var method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName))
            {
                var parameters = method.GetParameters();
                var userParameters = parameters.Where(p => p.ParameterType != typeof(PointerEventData)).ToArray();
                if (args.Length > userParameters.Length || args.Length < userParameters.Count(p => !p.IsOptional)) continue;
                var values = new object[parameters.Length];
                var next = 0;
                for (var i = 0; i < parameters.Length; i++)
                {
                    var p = parameters[i];
                    if (p.ParameterType == typeof(PointerEventData)) values[i] = new PointerEventData();
                    else values[i] = next < args.Length ? Convert(args[next++], p.ParameterType) : p.DefaultValue;
                }
                var result = method.Invoke(target, values);
                if (method.ReturnType != typeof(void)) Console.WriteLine("= " + Show.Value(result));
                return;
            }
        throw new ArgumentException($"no public method {methodName} taking {args.Length} argument(s) on '{objectName}'");
    }

    static object Convert(string s, Type type)
    {
        if (type == typeof(string)) return s;
        if (type == typeof(int)) return int.Parse(s, Inv);
        if (type == typeof(float)) return float.Parse(s, Inv);
        if (type == typeof(bool)) return bool.Parse(s);
        throw new ArgumentException($"cannot pass '{s}' as {type.Name}");
    }
}
