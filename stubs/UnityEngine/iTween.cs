// Stand-in for the iTween asset, not iTween: Hash, and RotateBy turning the object's z angle,
// "z" turns of 360 degrees at "speed" degrees a second, again and again when "looptype" is "loop".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;
    float turned;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>().args = args;
    }

    void Update()
    {
        float total = Convert.ToSingle(args["z"]) * 360f;
        float step = Math.Min(Convert.ToSingle(args["speed"]) * FrameDriver.deltaTime, total - turned);
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, angles.y, (angles.z + step) % 360f);
        turned += step;
        if (turned >= total)
        {
            turned = 0;
            enabled = "loop".Equals(args["looptype"]);
        }
    }
}
