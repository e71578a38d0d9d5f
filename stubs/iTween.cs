// Stand-in for the iTween tweening library, written from its callers here: each tween is a
// component on its target that moves a value linearly over game time, frame by frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    float start, delay, time;
    Action<float> step;

    public static Hashtable Hash(params object[] args) {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    static float F(object value) => Convert.ToSingle(value);
    static float Lerp(float from, float to, float f) => from * (1 - f) + to * f;

    static void Run(GameObject target, float time, float delay, Action<float> step) {
        var tween = target.AddComponent<iTween>();
        tween.start = Time.time;
        tween.time = time;
        tween.delay = delay;
        tween.step = step;
    }

    public static void ValueTo(GameObject target, Hashtable args) {
        float from = F(args["from"]), to = F(args["to"]);
        var receiver = (GameObject)args["onupdatetarget"];
        Run(target, F(args["time"]), F(args["delay"]), f => receiver.SendMessage((string)args["onupdate"], Lerp(from, to, f)));
    }

    public static void LookTo(GameObject target, Vector3 point, float time) {
        Quaternion from = target.transform.rotation;
        Quaternion to = Quaternion.LookRotation(point - target.transform.position, Vector3.up);
        Run(target, time, 0, f => target.transform.rotation = new Quaternion(System.Numerics.Quaternion.Slerp(from.q, to.q, f)));
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time) {
        var source = target.GetComponent<AudioSource>();
        float v = source.volume, p = source.pitch;
        Run(target, time, 0, f => {
            source.volume = Lerp(v, volume, f);
            source.pitch = Lerp(p, pitch, f);
        });
    }

    public static void Stop() {
        foreach (var g in GameObject.all) g.components.RemoveAll(c => c is iTween);
    }

    void Update() {
        // Progress is linear in time; iTween's own default easing is not linear, so values midway
        // differ.
        float f = (Time.time - start - delay) / time;
        if (f < 0) return;
        step(Math.Min(f, 1));
        if (f >= 1) gameObject.components.Remove(this);
    }
}
