// Stand-in for Unity's Android JNI bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJavaRunnable, AndroidJavaException) and for the Java side of a stand-in device.
//
// Java classes are C# stand-ins kept in `AndroidJava.classes` by Java class name. A `JavaStandIn`
// is one Java object or class: `methods` answer calls by name (args in, result out; null for void),
// `fields` hold field values, and a class's `construct` makes instances. The class's own methods
// and fields are its statics. Values cross as they are, except that an AndroidJavaObject arrives in
// a stand-in as its JavaStandIn and a JavaStandIn returned to C# becomes an AndroidJavaObject.
// Listeners arrive as AndroidJavaProxy: call them back with `proxy.Invoke("method", args)`;
// runnables arrive as AndroidJavaRunnable. A class nobody registered throws
// "java.lang.ClassNotFoundException", like a device without that SDK.
//
// An SDK stand-in registers its classes itself, e.g. from a module initializer:
//   AndroidJava.register(new JavaStandIn("com.sdk.Bridge") {
//     construct = args => new JavaStandIn("com.sdk.Bridge") { methods = { ["load"] = a => null } },
//     methods = { ["getVersion"] = a => "1.0" }, fields = { ["LEVEL"] = 3 }
//   });
// Registered here: UnityPlayer.currentActivity and what the maker's library asks of it, and the
// maker's own Java bridge com.beltelor.tlplib.LORVARELBridge.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public delegate void AndroidJavaRunnable();

  public sealed class AndroidJavaException : Exception {
    public AndroidJavaException(string message) : base(message) { }
  }

  public class JavaStandIn {
    public readonly string className;
    public readonly Dictionary<string, Func<object[], object>> methods = new Dictionary<string, Func<object[], object>>();
    public readonly Dictionary<string, object> fields = new Dictionary<string, object>();
    public Func<object[], JavaStandIn> construct;

    public JavaStandIn(string className) { this.className = className; }

    public object call(string method, object[] args) =>
      methods.TryGetValue(method, out var m) ? m(args)
        : throw new AndroidJavaException($"java.lang.NoSuchMethodError: {className}.{method}");

    public object get(string field) =>
      fields.TryGetValue(field, out var v) ? v
        : throw new AndroidJavaException($"java.lang.NoSuchFieldError: {className}.{field}");
  }

  public static class AndroidJava {
    public static readonly Dictionary<string, JavaStandIn> classes = new Dictionary<string, JavaStandIn>();

    public static void register(JavaStandIn klass) => classes[klass.className] = klass;

    public static JavaStandIn find(string className) =>
      classes.TryGetValue(className, out var c) ? c
        : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);

    // The stand-in device, which the host may set up: the activity answers the Android calls that
    // the maker's library makes; other stand-ins may add methods to it (e.g. bindService).
    public static string simCountryIso = "", networkCountryIso = "";
    public static int versionCode = 1;
    public static readonly JavaStandIn currentActivity = new JavaStandIn("com.unity3d.player.UnityPlayerActivity");

    static AndroidJava() {
      var telephony = new JavaStandIn("android.telephony.TelephonyManager") { methods = {
        ["getSimCountryIso"] = a => simCountryIso,
        ["getNetworkCountryIso"] = a => networkCountryIso
      } };
      var packageManager = new JavaStandIn("android.content.pm.PackageManager") { methods = {
        ["getPackageInfo"] = a => new JavaStandIn("android.content.pm.PackageInfo") { fields = {
          ["packageName"] = a[0], ["versionCode"] = versionCode, ["versionName"] = Application.version
        } }
      } };
      var resources = new JavaStandIn("android.content.res.Resources") { methods = {
        ["getConfiguration"] = a => new JavaStandIn("android.content.res.Configuration") { fields = {
          ["smallestScreenWidthDp"] = (int) (Math.Min(Screen.width, Screen.height) * 160 / Screen.dpi)
        } }
      } };
      var activity = currentActivity.methods;
      activity["getPackageName"] = a => Application.identifier;
      activity["getApplicationContext"] = a => currentActivity;
      activity["runOnUiThread"] = a => { ((AndroidJavaRunnable) a[0])(); return null; };
      activity["getSystemService"] = a => (string) a[0] == "phone" ? telephony : null;
      activity["getPackageManager"] = a => packageManager;
      activity["getResources"] = a => resources;
      register(new JavaStandIn("com.unity3d.player.UnityPlayer") { fields = { ["currentActivity"] = currentActivity } });

      // The device has no install referrer and no location fix.
      register(new JavaStandIn("com.beltelor.tlplib.LORVARELBridge") { methods = {
        ["getInstallReferrer"] = a => null,
        ["countryCodeFromLastKnownLocation"] = a => ((AndroidJavaProxy) a[1]).Invoke("onCountryCode", new object[] { null })
      } });
    }

    internal static object[] toJava(object[] args) =>
      (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.standIn : a).ToArray();

    internal static object toCSharp(object value) => value is JavaStandIn s ? new AndroidJavaObject(s) : value;

    internal static T toCSharp<T>(object value) {
      var v = toCSharp(value);
      return v == null ? default : v is T t ? t : (T) Convert.ChangeType(v, typeof(T));
    }
  }

  public class AndroidJavaObject : IDisposable {
    internal readonly JavaStandIn standIn;

    public AndroidJavaObject(string className, params object[] args) {
      var klass = AndroidJava.find(className);
      standIn = klass.construct != null ? klass.construct(AndroidJava.toJava(args))
        : throw new AndroidJavaException($"java.lang.NoSuchMethodError: {className}.<init>");
    }

    internal AndroidJavaObject(JavaStandIn standIn) { this.standIn = standIn; }

    public void Call(string methodName, params object[] args) => standIn.call(methodName, AndroidJava.toJava(args));
    public T Call<T>(string methodName, params object[] args) =>
      AndroidJava.toCSharp<T>(standIn.call(methodName, AndroidJava.toJava(args)));
    public void CallStatic(string methodName, params object[] args) =>
      AndroidJava.find(standIn.className).call(methodName, AndroidJava.toJava(args));
    public T CallStatic<T>(string methodName, params object[] args) =>
      AndroidJava.toCSharp<T>(AndroidJava.find(standIn.className).call(methodName, AndroidJava.toJava(args)));
    public T Get<T>(string fieldName) => AndroidJava.toCSharp<T>(standIn.get(fieldName));
    public T GetStatic<T>(string fieldName) => AndroidJava.toCSharp<T>(AndroidJava.find(standIn.className).get(fieldName));
    public void Dispose() { }
  }

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(AndroidJava.find(className)) { }
  }

  public class AndroidJavaProxy {
    public readonly string javaInterface;

    public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

    // What the Java side does to call the listener: the C# method of that name and arity, private
    // ones and those of base classes included.
    public virtual object Invoke(string methodName, object[] args) {
      for (var type = GetType(); type != null; type = type.BaseType) {
        var method = type.GetMethods(
          BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly
        ).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        if (method != null)
          return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args.Select(AndroidJava.toCSharp).ToArray(), null);
      }
      throw new AndroidJavaException($"No such proxy method: {javaInterface}.{methodName}");
    }
  }
}
