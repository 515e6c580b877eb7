using UnityEngine;

namespace Example
{
    /// <summary>
    /// The Inspector's persistent call with a fixed argument (a tab's table number, a counter's or an arrow's
    /// direction), until the engine stand-in has one: a Button calls Invoke, a method group that Instantiate
    /// rebinds, and the target is a serialized reference that Instantiate remaps to the copy.
    /// </summary>
    public class ArgumentCall : MonoBehaviour
    {
        public MonoBehaviour target;
        public string method;
        public int number;
        public bool flag;
        public bool isFlag;

        public void Invoke() => target.GetType().GetMethod(method).Invoke(target, new object[] { isFlag ? flag : number });

        /// <summary>A Button on the parent whose click calls target.method(argument).</summary>
        public static UnityEngine.UI.Button Button(GameObject parent, string name, MonoBehaviour target, string method, object argument)
        {
            UnityEngine.UI.Button b = Make.Button(parent, name);
            ArgumentCall call = b.gameObject.AddComponent<ArgumentCall>();
            call.target = target;
            call.method = method;
            call.isFlag = argument is bool;
            if (argument is bool f) call.flag = f; else call.number = (int)argument;
            b.onClick.AddListener(call.Invoke);
            return b;
        }
    }
}
