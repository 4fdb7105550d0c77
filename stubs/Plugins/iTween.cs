// Stand-in for iTween (the tweening library): ScaleTo, FadeTo (the target Image's colour) and
// PunchScale each add an iTween component to the target whose Update moves the tween on by
// Time.deltaTime. After "delay" seconds the tween takes "time" seconds (linear, or easeInQuad);
// then "oncomplete" is sent to "oncompletetarget" (the target by default) with
// "oncompleteparams". ScaleTo sets the world scale unless "islocal" is true. Stop(target) ends
// the target's tweens without calling back.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
    }

    private enum Kind
    {
        Scale,
        Fade,
        Punch,
    }

    private Kind kind;
    private Hashtable args;
    private float elapsed;
    private bool begun;
    private bool stopped;
    private Vector3 parentScale;
    private Vector3 fromScale;
    private Color fromColor;
    private Image image;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Fade);
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Punch);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponentsInChildren<iTween>(true))
        {
            if (tween.gameObject == target)
                tween.End();
        }
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
    }

    private float Number(string key, float missing)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : missing;
    }

    private void End()
    {
        stopped = true;
        Destroy(this);
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    private void Begin()
    {
        begun = true;
        parentScale = kind == Kind.Scale && !(args["islocal"] is true) && transform.parent != null ? transform.parent.lossyScale : Vector3.one;
        Vector3 local = transform.localScale;
        fromScale = new Vector3(local.x * parentScale.x, local.y * parentScale.y, local.z * parentScale.z);
        image = GetComponent<Image>();
        if (image != null)
            fromColor = image.color;
    }

    void Update()
    {
        if (stopped)
            return;
        elapsed += Time.deltaTime;
        float delay = Number("delay", 0f);
        if (elapsed < delay)
            return;
        if (!begun)
            Begin();
        float time = Number("time", 1f);
        float t = time <= 0f || elapsed - delay >= time ? 1f : (elapsed - delay) / time;
        float eased = args["easetype"] is EaseType.easeInQuad ? t * t : t;
        if (kind == Kind.Scale)
        {
            Vector3 world = Lerp(fromScale, (Vector3)args["scale"], eased);
            transform.localScale = new Vector3(world.x / parentScale.x, world.y / parentScale.y, world.z / parentScale.z);
        }
        else if (kind == Kind.Punch)
        {
            // Out by "amount" at half time and back to the starting scale at the end.
            transform.localScale = Lerp(fromScale, fromScale + (Vector3)args["amount"], (float)Math.Sin(Math.PI * eased));
        }
        else if (image != null)
        {
            Color to = (Color)args["color"];
            image.color = new Color(fromColor.r + (to.r - fromColor.r) * eased, fromColor.g + (to.g - fromColor.g) * eased,
                fromColor.b + (to.b - fromColor.b) * eased, fromColor.a + (to.a - fromColor.a) * eased);
        }
        if (t < 1f)
            return;
        End();
        string method = args["oncomplete"] as string;
        if (method != null)
        {
            GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
            target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }
}
