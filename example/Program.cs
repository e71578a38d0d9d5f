// The host's part: builds the scene that Unity would load, then turns typed lines into triggers,
// keys, clicks and time on the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Frame length in seconds: "wait 0.5" runs Math.Round(0.5 / Step) = 25 frames, and a wait
    /// below half a step runs none.
    /// </summary>
    const float Step = 0.02f;
    const BindingFlags Fields = BindingFlags.Public | BindingFlags.Instance;

    /// <summary>
    /// One frame before reading runs every Start; the loop stops at end of input or once
    /// Application.Quit has set quit.
    /// </summary>
    public static void Main() {
        Build();
        Engine.Frame(Step);
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null) Do(line);
    }

    /// <summary>
    /// Components go on in the given order, which is the order GetComponent and Wire search them.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] parts) {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        foreach (var t in parts) g.AddComponent(t);
        return g;
    }

    public static void Build() {
        // Emptying the object list first lets each test rebuild from nothing; isPlaying stays
        // false until the first frame, so the deactivations below print nothing.
        Engine.Reset();
        var player = Make("player", null, typeof(GameLogic), typeof(CharacterMotor), typeof(MouseLook), typeof(AudioSource), typeof(Collider));
        player.transform.position = new Vector3(247.9628f, 54.167f, 23.1059f);
        var eye = Make("camera", player, typeof(Camera), typeof(MouseLook), typeof(AudioSource), typeof(CameraEye), typeof(RetinaOverlay));
        eye.transform.localPosition = new Vector3(0, 1.8f, 0);
        var retina = eye.GetComponent<RetinaOverlay>();
        retina.lookat = new Color(1, 0.9f, 0.6f, 1);
        retina.lookaway = new Color(0.2f, 0.2f, 0.4f, 1);
        Make("sunpos", null).transform.position = new Vector3(400, 300, 100);
        Make("guitext", null, typeof(GUIText));
        Make("freenipple", null, typeof(NavMeshAgent), typeof(FollowPlayer), typeof(Collider));
        Make("baby", null, typeof(BabyScript));
        // Each token is a name or name:parent; a missing parent is made at the root, so
        // "altartrigger:altar" creates altar, and the trigger is later hidden along with it.
        foreach (var t in "babycollider:baby altartrigger:altar sinkcollider:sink fireplacecollider:fireplace courtladycollider onleavearenatrigger bigfireplacecollider deathcube skyfirebox".Split()) {
            var names = t.Split(':');
            var parent = names.Length > 1 ? GameObject.Find(names[1]) ?? Make(names[1], null) : null;
            Make(names[0], parent, typeof(Collider));
        }
        GameObject.Find("altartrigger").AddComponent<AltarTrigger>();
        Make("spinner", null, typeof(Animation), typeof(AutoRotateObject)).GetComponent<Animation>().AddClip(new AnimationClip { name = "idle1" }, "idle1");
        Make("billboard", null, typeof(Billboard));
        var fake = Make("fake3d", null, typeof(Fake3DBillboard)).transform;
        fake.position = new Vector3(245, 56, 30);
        fake.rotation = Quaternion.Euler(0, 30, 0);
        Make("fullscreenplane", null, typeof(FullScreenPlane));
        LightmapSettings.lightmaps = new[] { new LightmapData() };
        // A snapshot, because Wire can add new objects to GameObject.all while this runs; those
        // plain objects have no behaviours to wire.
        foreach (var b in GameObject.all.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>())) Wire(b);
        // Must follow wiring: names such as babyheld and endtext are made nowhere above, so only
        // Wire can have created them, and Find would give null earlier.
        foreach (var n in "baby babyheld altar babyaltar sink sinksphere fireplace_sidefire fireplace_mainfire superbigfire skyfirebox altarexplode particles_rising endtext".Split())
            GameObject.Find(n).SetActiveRecursively(false);
    }

    // Each empty field gets what it names: the object of that name, the component of that type
    // (its own object's first), or an asset of that name.
    static void Wire(MonoBehaviour b) {
        // Only null fields declared on the behaviour's own class are filled, so value-type fields
        // and fields set beforehand are left alone.
        foreach (var f in b.GetType().GetFields(Fields | BindingFlags.DeclaredOnly).Where(f => f.GetValue(b) == null)) {
            if (f.FieldType == typeof(GameObject)) {
                // A missing name makes a new root object that later fields and Finds of that name
                // share.
                f.SetValue(b, GameObject.Find(f.Name) ?? new GameObject(f.Name));
            } else if (typeof(Component).IsAssignableFrom(f.FieldType)) {
                // Own object first, then every object in creation order; with no match First
                // throws and Build stops.
                f.SetValue(b, b.gameObject.components.Concat(GameObject.all.SelectMany(g => g.components)).First(f.FieldType.IsInstanceOfType));
            } else if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) {
                // Other engine objects come empty and named after the field, so an AudioClip field
                // x plays as "sound x".
                var asset = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
                asset.name = f.Name;
                f.SetValue(b, asset);
            }
        }
    }

    public static void Do(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.ElementAtOrDefault(0), what = words.ElementAtOrDefault(1) ?? "";
        var target = GameObject.Find(what);
        var who = GameObject.Find(words.ElementAtOrDefault(2) ?? "player");
        var keys = new KeyCode[0];
        if (verb == "wait" && float.TryParse(what, out float seconds)) {
            for (int i = 0; i < Math.Round(seconds / Step); i++) Engine.Frame(Step);
            return;
        }
        if (verb == "key" && Enum.TryParse(what, out KeyCode key)) {
            keys = new[] { key };
        } else if (verb is "enter" or "exit" && target?.GetComponent<Collider>() != null && who?.GetComponent<Collider>() != null) {
            Meet(verb == "enter" ? "OnTriggerEnter" : "OnTriggerExit", target, who);
        } else if (verb == "click" && target != null) {
            target.SendMessage("OnMouseDown");
        } else if (verb == "show" && target != null) {
            Show(target);
        } else {
            Console.WriteLine("not understood: " + line + " (enter|exit TRIGGER [WHO], key KEY, click NAME, wait SECONDS, show NAME)");
            return;
        }
        // Keys count as down for this one frame; Frame clears them at its end.
        Engine.Frame(Step, keys);
    }

    // Both meet only while both are active; each is told of the other's collider.
    static void Meet(string message, GameObject trigger, GameObject who) {
        // If either is inactive nothing is sent, yet Do still runs its frame.
        if (!trigger.active || !who.active) return;
        // The mover is told first, so its handler runs before the trigger's.
        who.SendMessage(message, trigger.GetComponent<Collider>());
        trigger.SendMessage(message, who.GetComponent<Collider>());
    }

    static void Show(GameObject g) {
        var t = g.transform;
        Console.WriteLine($"{g.name}: {(g.active ? "active" : "inactive")}, position {t.position}, forward {t.forward}, scale {t.localScale}, parent {Value(t.parent, false)}");
        // Every component but the Transform, whose pose the header line already gives.
        foreach (var c in g.components.Where(c => c != t)) {
            Console.WriteLine("  " + c.GetType().Name);
            foreach (var m in Members(c, Fields | BindingFlags.Static | BindingFlags.DeclaredOnly, true)) Console.WriteLine("    " + m);
        }
    }

    static IEnumerable<string> Members(object v, BindingFlags flags, bool deep) =>
        v.GetType().GetFields(flags).Select(f => f.Name + ": " + Value(f.GetValue(v), deep))
            .Concat(v.GetType().GetProperties(flags).Select(p => p.Name + ": " + Value(p.GetValue(v), deep)));

    // A GameObject or component shows its name; another class value its members, one level deep.
    static string Value(object v, bool deep) =>
        v == null ? "none"
        : !deep || v is GameObject || v is Component || v is string || v is ValueType ? v.ToString()
        : "{" + string.Join(", ", Members(v, Fields, false)) + "}";
}
