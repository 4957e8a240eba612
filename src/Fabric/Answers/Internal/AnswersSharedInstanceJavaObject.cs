/*
 * Wraps the Android Answers singleton, fetched once through JNI in the constructor, and forwards
 * event objects to a named Java method on it.
 */
using UnityEngine;

namespace Fabric.Answers.Internal
{
    internal class AnswersSharedInstanceJavaObject
    {
        private AndroidJavaObject javaObject;

        public AnswersSharedInstanceJavaObject()
        {
            var answersClass = new AndroidJavaClass("com.crashlytics.android.answers.Answers");
            javaObject = answersClass.CallStatic<AndroidJavaObject>("getInstance");
        }

        /// <summary>
        /// methodName must name a Java method on the Answers instance that accepts the wrapped
        /// event object.
        /// </summary>
        public void Log(string methodName, AnswersEventInstanceJavaObject eventInstance)
        {
            javaObject.Call(methodName, eventInstance.javaObject);
        }
    }
}
