/*
 * Mirrors Unity log messages onto the screen. HandleLog is registered only while the component is
 * enabled; it appends each accepted message to a queue and rebuilds one string from it, which
 * OnGUI draws as a label on every GUI pass.
 */
using UnityEngine;
using System.Collections;

public class MyLog : MonoBehaviour {
    private string myLog;
    private int curCount;
    private Queue myLogQueue = new Queue();
    public bool ignoreLog = true;

    void OnEnable() {
        Application.logMessageReceived += HandleLog;
    }
    void OnDisable() {
        Application.logMessageReceived -= HandleLog;
    }
    void HandleLog(string logString, string stackTrace, LogType type) {
        // Asserts are always dropped; warnings are dropped only while ignoreLog is set.
        if((ignoreLog&&type == LogType.Warning)||type == LogType.Assert)return;
        // curCount counts messages, not queue entries, so up to 21 messages show; the 22nd clears
        // the queue and starts over with itself.
        if (curCount > 20) {
            myLogQueue.Clear();
            curCount = 0;
        }
        myLog = logString;
        string newString = "\n [" + type + "] : " + myLog;
        curCount++;
        myLogQueue.Enqueue(newString);
        // Exceptions add a second queue entry holding only the first line of the stack trace.
        if (type == LogType.Exception) {
            newString = "\n" + stackTrace.Split(new string[] { "\n" }, System.StringSplitOptions.None)[0];
            myLogQueue.Enqueue(newString);
        }
        // The text is rebuilt from the whole queue on every message, oldest first.
        myLog = string.Empty;
        foreach (string mylog in myLogQueue) {
            myLog += mylog;
        }
    }

    void OnGUI() {
        GUILayout.Label(myLog);
    }
}
