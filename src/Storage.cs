using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.Win32;

/// <summary>
/// Stores whole-number settings as invariant-culture strings under one key in the current user's
/// registry hive, returning the default whenever a value cannot be read back as an int.
/// </summary>
public static class Storage {
    public static FSharpFunc<Microsoft.FSharp.Core.Unit,RegistryKey> get_registry {
        get {
            return Caching.CacheState.RegistryFactory;
        }
    }
    internal static FSharpRef<FSharpOption<RegistryKey>> RegistryCache {
        get {
            return Caching.CacheState.RegistryCell;
        }
    }
    [Serializable]
    internal class RegistryKeyFactory : FSharpFunc<Microsoft.FSharp.Core.Unit,RegistryKey> {
        internal RegistryKeyFactory() {
        }
        /// <summary>
        /// Opens or creates the key on first call and keeps it in the shared cell, so later calls
        /// reuse the same open key instead of creating it again.
        /// </summary>
        public override RegistryKey Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
            FSharpOption<RegistryKey> a = RegistryCache.contents;
            if (a == null) {
                RegistryKey b = Registry.CurrentUser.CreateSubKey("Software\\DareIslands");
                RegistryCache.contents = FSharpOption<RegistryKey>.Some(b);
                return b;
            }
            return a.Value;
        }
    }
    public static int get_int(string id, int def_val) {
        int a;
        try {
            // The default is formatted the same way set_int writes values, so a missing entry
            // parses back to def_val through the same path as a stored one.
            object c = (object)def_val;
            string i;
            if (c != null) {
                IFormattable d = c as IFormattable;
                if ((object)d != null) {
                    IFormattable e = d;
                    i = e.ToString((string)null, (IFormatProvider)(object)CultureInfo.InvariantCulture);
                }
                else {
                    object f = c;
                    i = f.ToString();
                }
            }
            else {
                i = "";
            }
            string b = i;
            RegistryKey g = get_registry.Invoke((Microsoft.FSharp.Core.Unit)null);
            // A stored value of another registry type makes this cast throw; the catch below turns
            // that, a parse failure or a registry error into the default.
            string h = (string)g.GetValue(id, (object)b);
            // Values are written with the invariant culture, so they are parsed with it too.
            a = int.Parse(h, (IFormatProvider)(object)CultureInfo.InvariantCulture);
        }
        catch (Exception) {
            a = def_val;
        }
        return a;
    }
    public static void set_int(string id, int v) {
        string a;
        object b = (object)v;
        string f;
        if (b != null) {
            IFormattable c = b as IFormattable;
            if ((object)c != null) {
                IFormattable d = c;
                f = d.ToString((string)null, (IFormatProvider)(object)CultureInfo.InvariantCulture);
            }
            else {
                object e = b;
                f = e.ToString();
            }
        }
        else {
            f = "";
        }
        a = f;
        // Values are always written as strings, never as DWORDs, so get_int can cast the result
        // straight to string.
        get_registry.Invoke((Microsoft.FSharp.Core.Unit)null).SetValue(id, (object)a);
    }
}

namespace Caching {
    internal static class CacheState {
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Microsoft.FSharp.Core.Unit,RegistryKey> RegistryFactory;
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly FSharpRef<FSharpOption<RegistryKey>> RegistryCell;
        /// <summary>
        /// The cell is created before the factory so the factory never sees it unset.
        /// </summary>
        static CacheState() {
            RegistryCell = new FSharpRef<FSharpOption<RegistryKey>>(null);
            RegistryFactory = new Storage.RegistryKeyFactory();
        }
    }
}
