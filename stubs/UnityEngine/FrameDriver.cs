// Stand-in only, no Unity API: the frame driver that the host runs in Unity's place (one frame at a
// time on the stand-in's clock), and the lifecycle calls that Unity finds by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameDriver
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        public static float time, deltaTime;
        public static int frameCount;
        public static List<GameObject> objects = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // true while a coroutine waits for a web answer
        public static bool busy { get { return routines.Exists(r => r.body.Current is WWW www && !www.isDone); } }

        // the most derived method of that name, private or public, as Unity finds it
        internal static void Call(MonoBehaviour mb, string name)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                methods[(type, name)] = m;
            }
            try
            {
                m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public static void Frame(float seconds)
        {
            frameCount++;
            deltaTime = seconds;
            time += seconds;
            var live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb) live.Add(mb);
                }
            }
            // Each frame only Start and Update run here, and OnEnable and OnDisable are never
            // called; Unity also runs FixedUpdate and LateUpdate and calls OnEnable and OnDisable.
            foreach (MonoBehaviour mb in live)
            {
                if (mb.isActiveAndEnabled && mb.awakened && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.isActiveAndEnabled && mb.started) Call(mb, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < frameCount && (r.body.Current is WWW www ? www.isDone : time >= r.resumeAt)) Step(r);
            }
        }

        // as Unity: not on an inactive object
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + owner.gameObject.name + " is inactive");
                return;
            }
            Step(new Routine { owner = owner, body = body });
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            routines.RemoveAll(r => r.owner == owner);
        }

        static void Step(Routine r)
        {
            routines.Remove(r);
            try
            {
                if (!r.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            r.frame = frameCount;
            // Any other yielded value, a nested IEnumerator included, only waits one frame here;
            // Unity runs a yielded IEnumerator as a nested coroutine and resumes when that ends.
            r.resumeAt = r.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            routines.Add(r);
        }
    }
}
