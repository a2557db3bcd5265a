// Stand-in for the Android device: the Java class wj.utils.LBLibraryAndroidUnity that the
// platform bridge calls through AndroidJavaClass. It keeps what it is sent, answers queries from
// a table the host fills, and replies as Unity's UnitySendMessage would: a SendMessage of
// "Native_Callback" to the "WJUtils" GameObject. No answer of its own passes the bridge's package
// or signature checks.
using System.Collections.Generic;
using UnityEngine;

namespace wj.utils
{
    public class LBLibraryAndroidUnity
    {
        public const string JavaClassName = "wj.utils.LBLibraryAndroidUnity";
        // The bridge's ACTION_MESSAGE_SEPARATOR: a reply is tag, value and action code joined by it.
        const string Separator = "#";
        // What a purchase answers when nobody has paid.
        public const string Unpaid = "0";

        public List<KeyValuePair<int, string>> voidCalls = new List<KeyValuePair<int, string>>();
        public List<KeyValuePair<int, string>> callbackCalls = new List<KeyValuePair<int, string>>();
        /// <summary>Answers by action code, for instance 73 (package name) and 77 (APK signature
        /// text). An action not in the table answers "".</summary>
        public Dictionary<int, string> answers = new Dictionary<int, string>();
        string purchaseAnswer = Unpaid;
        int pendingBoxTag;

        /// <summary>Registers this device under the Java class name.</summary>
        public LBLibraryAndroidUnity()
        {
            AndroidJavaObject.Register(JavaClassName, this);
        }

        /// <summary>For a test only: what the next purchases answer instead of unpaid.</summary>
        public void SetPurchaseAnswer(string answer)
        {
            purchaseAnswer = answer;
        }

        public void android_callaction_void(int actiontype, string param)
        {
            voidCalls.Add(new KeyValuePair<int, string>(actiontype, param));
        }

        public void android_callaction_void_callback(int actiontype, int callbackTag, string param)
        {
            callbackCalls.Add(new KeyValuePair<int, string>(actiontype, param));
            if (actiontype == 11)
            {
                Reply(callbackTag, purchaseAnswer, actiontype);
            }
            else if (actiontype == 3)
            {
                pendingBoxTag = callbackTag;
            }
        }

        public string android_callaction_retstring(int actiontype, string param)
        {
            string answer;
            return answers.TryGetValue(actiontype, out answer) ? answer : "";
        }

        /// <summary>The player presses a button of the open yes/no box: "Y" or "N".</summary>
        public void PressButton(string answer)
        {
            Reply(pendingBoxTag, answer, 3);
        }

        void Reply(int tag, string value, int action)
        {
            GameObject target = GameObject.Find("WJUtils");
            if (target != null)
            {
                target.SendMessage("Native_Callback", tag + Separator + value + Separator + action);
            }
        }
    }
}
