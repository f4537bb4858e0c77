// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset class; CreateInstance runs Awake and
// OnEnable (found by name, as for MonoBehaviours).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError($"Instance of {type} couldn't be created: not a ScriptableObject type.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            RunCreated(so);
            return so;
        }

        internal static void RunCreated(ScriptableObject so)
        {
            var info = EngineLoop.Info(so.GetType());
            EngineLoop.Call(so, info.Awake);
            EngineLoop.Call(so, info.OnEnable);
        }
    }
}
