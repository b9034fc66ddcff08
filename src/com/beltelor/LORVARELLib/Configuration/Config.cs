using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>Keys are dotted paths. get* throws on a missing or mistyped value, opt* gives None.</summary>
  public interface IConfig {
    IConfig getSubConfig(string key);
    Option<IConfig> optSubConfig(string key);
    IList<IConfig> getSubConfigList(string key);
    string getString(string key);
    Option<string> optString(string key);
    IList<string> getStringList(string key);
    int getInt(string key);
    float getFloat(string key);
    Option<float> optFloat(string key);
    bool getBool(string key);
    Option<bool> optBool(string key);
  }

  public class JsonConfig : IConfig {
    readonly JsonElement root;

    public JsonConfig(string json) : this(JsonDocument.Parse(json).RootElement) {}
    JsonConfig(JsonElement root) { this.root = root; }

    public IConfig getSubConfig(string key) { return get(key, optSubConfig(key)); }
    public Option<IConfig> optSubConfig(string key) { return opt<IConfig>(key, JsonValueKind.Object, e => new JsonConfig(e)); }
    public IList<IConfig> getSubConfigList(string key) { return get(key, list(key, e => (IConfig) new JsonConfig(e))); }
    public string getString(string key) { return get(key, optString(key)); }
    public Option<string> optString(string key) { return opt(key, JsonValueKind.String, e => e.GetString()); }
    public IList<string> getStringList(string key) { return get(key, list(key, e => e.GetString())); }
    public int getInt(string key) { return get(key, opt(key, JsonValueKind.Number, e => e.GetInt32())); }
    public float getFloat(string key) { return get(key, optFloat(key)); }
    public Option<float> optFloat(string key) { return opt(key, JsonValueKind.Number, e => e.GetSingle()); }
    public bool getBool(string key) { return get(key, optBool(key)); }

    public Option<bool> optBool(string key) {
      var value = opt(key, JsonValueKind.True, e => true);
      return value.isDefined ? value : opt(key, JsonValueKind.False, e => false);
    }

    Option<IList<A>> list<A>(string key, Fn<JsonElement, A> read) {
      return opt<IList<A>>(key, JsonValueKind.Array, e => e.EnumerateArray().Select(x => read(x)).ToList());
    }

    Option<A> opt<A>(string key, JsonValueKind kind, Fn<JsonElement, A> read) {
      var e = root;
      foreach (var part in key.Split('.'))
        if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty(part, out e)) return F.none<A>();
      return e.ValueKind == kind ? F.some(read(e)) : F.none<A>();
    }

    A get<A>(string key, Option<A> value) {
      if (!value.isDefined) throw new KeyNotFoundException($"Config has no valid '{key}': {this}");
      return value.getOrElse(default(A));
    }

    public override string ToString() { return root.GetRawText(); }
  }
}
