// Stand-in for the Android device's Java side, reached through Unity's AndroidJavaClass and AndroidJavaObject.
// It does the plain work of the calls DGNative makes: an object keeps its class and what was put into it
// (action, type, flags, extras, a file's path); the Intent builder calls return the intent; createChooser wraps
// the intent with its title; startActivity records the intent started in AndroidJavaObject.startedActivities,
// where the host and tests read it; java.io.File.exists asks the file system; java.util.Locale's country is this
// machine's region (from LC_ALL or LANG); the installed-package list is empty. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every intent passed to an activity's startActivity, in order (non-Unity, for the host and tests).</summary>
        public static readonly List<AndroidJavaObject> startedActivities = new List<AndroidJavaObject>();

        public readonly string className;
        /// <summary>What was put into the object: "action", "type", "flags", extras by key, "path" (non-Unity).</summary>
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>Only a java.io.File or an android.net.Uri is made with an argument here: its path.</summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (args.Length > 0)
                values["path"] = args[0];
        }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        public T Get<T>(string fieldName) => (T)values[fieldName];

        public void Dispose() { }

        object Invoke(string method, object[] args)
        {
            switch (method)
            {
                case "addFlags":
                    values["flags"] = (values.TryGetValue("flags", out object flags) ? (int)flags : 0) | (int)args[0];
                    return this;
                case "setAction": values["action"] = args[0]; return this;
                case "setType": values["type"] = args[0]; return this;
                case "putExtra": values[(string)args[0]] = args[1]; return this;
                case "exists": return File.Exists((string)values["path"]);
                case "getCountry": return values["country"];
                case "getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
                case "getInstalledPackages": return new AndroidJavaObject("java.util.List");
                case "size": return 0;
                case "startActivity": startedActivities.Add((AndroidJavaObject)args[0]); return null;
            }
            throw new InvalidOperationException("No method " + className + "." + method + " on this stand-in");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, object> s_intentFields = new Dictionary<string, object>
        {
            { "FLAG_GRANT_READ_URI_PERMISSION", 1 },
            { "ACTION_SEND", "android.intent.action.SEND" },
            { "EXTRA_TEXT", "android.intent.extra.TEXT" },
            { "EXTRA_STREAM", "android.intent.extra.STREAM" },
            { "EXTRA_EMAIL", "android.intent.extra.EMAIL" },
            { "EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
        };

        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            switch (fieldName)
            {
                case "currentActivity": return (T)(object)new AndroidJavaObject("android.app.Activity");
                case "RELEASE": return (T)(object)Environment.OSVersion.Version.ToString();
            }
            return (T)s_intentFields[fieldName];
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            AndroidJavaObject result;
            switch (methodName)
            {
                case "createChooser":
                    result = new AndroidJavaObject("android.content.Intent");
                    result.values["action"] = "android.intent.action.CHOOSER";
                    result.values["android.intent.extra.INTENT"] = args[0];
                    result.values["android.intent.extra.TITLE"] = args[1];
                    break;
                case "fromFile":
                    result = new AndroidJavaObject("android.net.Uri", ((AndroidJavaObject)args[0]).values["path"]);
                    break;
                case "getDefault":
                    // The machine's POSIX locale (LC_ALL, else LANG, as "ko_KR.UTF-8"); its region follows the '_'.
                    string locale = Environment.GetEnvironmentVariable("LC_ALL");
                    if (string.IsNullOrEmpty(locale))
                        locale = Environment.GetEnvironmentVariable("LANG") ?? "";
                    Match region = Regex.Match(locale, "_([A-Z]{2})");
                    result = new AndroidJavaObject("java.util.Locale");
                    result.values["country"] = region.Success ? region.Groups[1].Value : "";
                    break;
                default:
                    throw new InvalidOperationException("No static method " + className + "." + methodName + " on this stand-in");
            }
            return (T)(object)result;
        }
    }
}
