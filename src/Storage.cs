/*
 * Saves and loads named integers as invariant-culture strings under a fixed subkey of the current
 * user's registry hive. The key is opened lazily by a factory on first use and kept in a shared
 * cell, and both are created by CacheState's static constructor. get_int falls back to the given
 * default on any failure.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.Win32;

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
        /// The first call creates or opens the subkey and caches it. Later calls return the cached
        /// key without touching the registry again.
        /// </summary>
        public override RegistryKey Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
            FSharpOption<RegistryKey> cached = RegistryCache.contents;
            if (cached == null) {
                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\DareIslands");
                RegistryCache.contents = FSharpOption<RegistryKey>.Some(key);
                return key;
            }
            return cached.Value;
        }
    }
    /// <summary>
    /// The default is passed as a string, so a missing value parses back to def_val. Any exception,
    /// such as a non-string value or text like "abc", also gives def_val.
    /// </summary>
    public static int get_int(string id, int def_val) {
        int result;
        try {
            string defaultText = def_val.ToString(CultureInfo.InvariantCulture);
            string text = (string)get_registry.Invoke(null).GetValue(id, defaultText);
            // Values are written with the invariant culture, so they are parsed with it too.
            result = int.Parse(text, CultureInfo.InvariantCulture);
        }
        catch (Exception) {
            result = def_val;
        }
        return result;
    }
    /// <summary>
    /// Stores the value as a string so that get_int's string cast and parse can read it back.
    /// </summary>
    public static void set_int(string id, int v) {
        get_registry.Invoke(null).SetValue(id, v.ToString(CultureInfo.InvariantCulture));
    }
}

namespace Caching {
    internal static class CacheState {
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Microsoft.FSharp.Core.Unit,RegistryKey> RegistryFactory;
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly FSharpRef<FSharpOption<RegistryKey>> RegistryCell;
        /// <summary>
        /// The cell starts empty (null is None), so the first Invoke opens the key.
        /// </summary>
        static CacheState() {
            RegistryCell = new FSharpRef<FSharpOption<RegistryKey>>(null);
            RegistryFactory = new Storage.RegistryKeyFactory();
        }
    }
}
