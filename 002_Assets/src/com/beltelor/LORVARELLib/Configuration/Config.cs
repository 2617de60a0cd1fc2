/*
 * Reads values out of parsed JSON through composable parsers. A Parser takes a dotted path and a
 * JsonNode and gives either the value or a ConfigLookupError carrying that path; richer parsers
 * are built from the primitive ones by map, flatMap and the list and option wrappers. parseJson
 * turns text into a root IConfig, and JsonConfig looks up each key by extending its path and
 * running a parser on the node, throwing ConfigLookupException on an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>
  /// Typed reading of JSON configs. A parser turns a JSON value at a path ("root.a.b[1]") into A,
  /// or into a lookup error naming that path.
  /// </summary>
  public static class Config {
    /// <summary>
    /// Covers the JSON text itself; a value that can't be read at a path gives a ConfigLookupError
    /// instead.
    /// </summary>
    public class ParsingError {
      public readonly string message;
      public ParsingError(string message) { this.message = message; }
      public override string ToString() => $"{nameof(ParsingError)}({message})";
    }

    public class Parser<A> {
      readonly Fn<string, JsonNode, Either<ConfigLookupError, A>> f;

      public Parser(Fn<string, JsonNode, Either<ConfigLookupError, A>> f) { this.f = f; }

      public Either<ConfigLookupError, A> parse(string path, JsonNode node) => f(path, node);

      /// <summary>
      /// The path-aware overload lets a mapper mention where the value came from.
      /// </summary>
      public Parser<B> map<B>(Fn<A, B> mapper) => map((_, a) => mapper(a));
      public Parser<B> map<B>(Fn<string, A, B> mapper) =>
        new Parser<B>((path, node) => parse(path, node).mapRight(a => mapper(path, a)));

      /// <summary>
      /// A None from the mapper becomes an error at this path saying the value can't be converted.
      /// </summary>
      public Parser<B> flatMap<B>(Fn<string, A, Option<B>> mapper) =>
        new Parser<B>((path, node) => parse(path, node).flatMapRight(a =>
          mapper(path, a).fold(
            () => new Either<ConfigLookupError, B>(new ConfigLookupError(path, $"can't convert {a}")),
            b => new Either<ConfigLookupError, B>(b)
          )
        ));
      public Parser<B> flatMap<B>(Fn<A, Option<B>> mapper) => flatMap((_, a) => mapper(a));

      /// <summary>An exception thrown by the mapper, a failed lookup included, becomes the error.</summary>
      public Parser<B> flatMapTry<B>(Fn<string, A, B> mapper) =>
        new Parser<B>((path, node) => parse(path, node).flatMapRight(a => {
          // A ConfigLookupException keeps its own error, whose path can be deeper than this one,
          // e.g. root.a.b from a nested get; any other exception is reported at this path with its
          // message.
          try { return new Either<ConfigLookupError, B>(mapper(path, a)); }
          catch (ConfigLookupException e) { return new Either<ConfigLookupError, B>(e.error); }
          catch (Exception e) { return new Either<ConfigLookupError, B>(new ConfigLookupError(path, e.Message)); }
        }));
    }

    static Parser<A> value<A>(string typeName, Fn<JsonValue, Option<A>> read) =>
      new Parser<A>((path, node) => {
        // Objects, arrays and a null node all fail; null comes from a missing key or a JSON null
        // and shows as "nothing" in the message.
        var res = node is JsonValue v ? read(v) : Option<A>.None;
        return res.isSome
          ? new Either<ConfigLookupError, A>(res.get)
          : new Either<ConfigLookupError, A>(new ConfigLookupError(path, $"expected {typeName}, got {node?.ToJsonString() ?? "nothing"}"));
      });

    /// <summary>
    /// None when TryGetValue can't give the JSON value as A.
    /// </summary>
    static Option<A> tryGet<A>(JsonValue v) => v.TryGetValue(out A a) ? new Option<A>(a) : Option<A>.None;

    /// <summary>
    /// Keeps the path, so keys looked up in the sub-config extend it, e.g. root.a then root.a.b.
    /// </summary>
    public static readonly Parser<IConfig> configParser = new Parser<IConfig>((path, node) =>
      node is JsonObject o
        ? new Either<ConfigLookupError, IConfig>(new JsonConfig(path, o))
        : new Either<ConfigLookupError, IConfig>(new ConfigLookupError(path, "expected an object"))
    );
    public static readonly Parser<string> stringParser = value("string", tryGet<string>);
    public static readonly Parser<bool> boolParser = value("bool", tryGet<bool>);
    public static readonly Parser<int> intParser = value("int", tryGet<int>);
    public static readonly Parser<uint> uintParser = value("uint", tryGet<uint>);
    public static readonly Parser<long> longParser = value("long", tryGet<long>);
    public static readonly Parser<float> floatParser = value("float", tryGet<float>);

    /// <summary>An enum member by name, in any case.</summary>
    public static Parser<A> enumParser<A>() where A : struct, Enum =>
      stringParser.flatMap(s => Enum.TryParse(s, true, out A a) && Enum.IsDefined(a) ? new Option<A>(a) : Option<A>.None);

    /// <summary>None when the value is missing or null.</summary>
    public static Parser<Option<A>> optParser<A>(Parser<A> parser) =>
      new Parser<Option<A>>((path, node) =>
        node == null
          ? new Either<ConfigLookupError, Option<A>>(Option<A>.None)
          : parser.parse(path, node).mapRight(a => new Option<A>(a))
      );

    /// <summary>
    /// Each element is parsed at path[i]; the first failing element's error is returned and the
    /// rest are not read, e.g. a bad third element reports root.items[2].
    /// </summary>
    public static Parser<ImmutableList<A>> immutableListParser<A>(Parser<A> parser) =>
      new Parser<ImmutableList<A>>((path, node) => {
        // A missing key, a JSON null or any non-array node is an error here.
        if (node is not JsonArray arr)
          return new Either<ConfigLookupError, ImmutableList<A>>(new ConfigLookupError(path, "expected a list"));
        var b = ImmutableList.CreateBuilder<A>();
        for (var i = 0; i < arr.Count; i++) {
          var e = parser.parse($"{path}[{i}]", arr[i]);
          if (e.isLeft) return new Either<ConfigLookupError, ImmutableList<A>>(e.__unsafeGetLeft);
          b.Add(e.__unsafeGetRight);
        }
        return new Either<ConfigLookupError, ImmutableList<A>>(b.ToImmutable());
      });

    /// <summary>
    /// Bad syntax throws from JsonNode.Parse and becomes a ParsingError with its message; the
    /// literal null, an array or a scalar at the top is not an object. The root path is "root".
    /// </summary>
    public static Either<ParsingError, IConfig> parseJson(string json) {
      try {
        return JsonNode.Parse(json) is JsonObject o
          ? new Either<ParsingError, IConfig>(new JsonConfig("root", o))
          : new Either<ParsingError, IConfig>(new ParsingError("top level is not an object"));
      }
      catch (Exception e) {
        return new Either<ParsingError, IConfig>(new ParsingError(e.Message));
      }
    }

    class JsonConfig : IConfig {
      readonly string path;
      readonly JsonObject obj;

      public JsonConfig(string path, JsonObject obj) {
        this.path = path;
        this.obj = obj;
      }

      /// <summary>
      /// obj[key] is null for a missing key, so the parser decides whether that is an error; e.g.
      /// intParser on a missing count at root throws with path root.count.
      /// </summary>
      public A get<A>(string key, Parser<A> parser) {
        var e = parser.parse($"{path}.{key}", obj[key]);
        if (e.isLeft) throw new ConfigLookupException(e.__unsafeGetLeft);
        return e.__unsafeGetRight;
      }

      public int getInt(string key) => get(key, intParser);
      public uint getUInt(string key) => get(key, uintParser);
      public float getFloat(string key) => get(key, floatParser);
      public bool getBool(string key) => get(key, boolParser);
      public string getString(string key) => get(key, stringParser);
      /// <summary>
      /// Only a missing key gives None; a present key goes through getString, so a JSON null or a
      /// non-string there throws.
      /// </summary>
      public Option<string> optString(string key) =>
        obj.ContainsKey(key) ? new Option<string>(getString(key)) : Option<string>.None;
      public IConfig getSubConfig(string key) => get(key, configParser);
      public IEnumerable<A> getList<A>(string key, Parser<A> parser) => get(key, immutableListParser(parser));
      /// <summary>
      /// Reads a sub-object such as {"from": 1, "to": 2}; a missing bound throws with a path like
      /// root.key.from.
      /// </summary>
      public FRange getFRange(string key) {
        var sub = getSubConfig(key);
        return new FRange(sub.getFloat("from"), sub.getFloat("to"));
      }

      /// <summary>
      /// Parses this object itself at its own path, e.g. with a parser built by flatMapTry over
      /// configParser.
      /// </summary>
      public A as_<A>(Parser<A> parser) {
        var e = eitherAs(parser);
        if (e.isLeft) throw new ConfigLookupException(e.__unsafeGetLeft);
        return e.__unsafeGetRight;
      }

      public Either<ConfigLookupError, A> eitherAs<A>(Parser<A> parser) => parser.parse(path, obj);

      public override string ToString() => $"Config({path}: {obj.ToJsonString()})";
    }
  }

  /// <summary>A config that values are read from by key; get* throw ConfigLookupException.</summary>
  public interface IConfig {
    A get<A>(string key, Config.Parser<A> parser);
    /// <summary>
    /// The typed getters are get with the matching primitive parser.
    /// </summary>
    int getInt(string key);
    uint getUInt(string key);
    float getFloat(string key);
    bool getBool(string key);
    string getString(string key);
    Option<string> optString(string key);
    IConfig getSubConfig(string key);
    IEnumerable<A> getList<A>(string key, Config.Parser<A> parser);
    FRange getFRange(string key);
    A as_<A>(Config.Parser<A> parser);
    Either<ConfigLookupError, A> eitherAs<A>(Config.Parser<A> parser);
  }

  public class ConfigLookupError {
    public readonly string path, message;

    public ConfigLookupError(string path, string message) {
      this.path = path;
      this.message = message;
    }

    public override string ToString() => $"{nameof(ConfigLookupError)}({path}: {message})";
  }

  public class ConfigLookupException : Exception {
    public readonly ConfigLookupError error;
    /// <summary>
    /// The exception message is the error's text, path included.
    /// </summary>
    public ConfigLookupException(ConfigLookupError error) : base(error.ToString()) { this.error = error; }
  }
}
