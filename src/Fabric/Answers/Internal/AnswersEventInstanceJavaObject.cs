using UnityEngine;
using System.Collections.Generic;

namespace Fabric.Answers.Internal
{
    internal class AnswersEventInstanceJavaObject
    {
        public AndroidJavaObject javaObject;

        public AnswersEventInstanceJavaObject(string name, Dictionary<string, string> customAttributes)
        {
            // A Java CustomEvent named after the event, with each attribute put on it.
            javaObject = new AndroidJavaObject("com.crashlytics.android.answers.CustomEvent", name);
            foreach (KeyValuePair<string, string> attribute in customAttributes)
            {
                javaObject.Call("putCustomAttribute", attribute.Key, attribute.Value);
            }
        }
    }
}
