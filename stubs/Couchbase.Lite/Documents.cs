// Replacement for Couchbase Lite written for this tree (the package is not served): documents,
// dictionaries, arrays, fragments and blobs. Content is kept as plain JSON-like values
// (Dictionary<string, object?>, List<object?>, string, long, ulong, double, bool, null, Blob);
// the dictionary and array objects are views over that content.
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;

namespace Couchbase.Lite
{
    /// <summary>A value read by key or index.</summary>
    public interface IFragment
    {
        /// <summary>
        /// This stub declares only Value, Int, Long and Boolean. The Couchbase Lite fragment also
        /// offers typed getters such as String, Double and Date, and an Exists flag.
        /// </summary>
        object? Value { get; }
        int Int { get; }
        long Long { get; }
        bool Boolean { get; }
    }

    public interface IDictionaryObject : IEnumerable<KeyValuePair<string, object?>>
    {
        int Count { get; }
        ICollection<string> Keys { get; }
        IFragment this[string key] { get; }
        bool Contains(string key);
        object? GetValue(string key);
        string? GetString(string key);
        int GetInt(string key);
        long GetLong(string key);
        double GetDouble(string key);
        bool GetBoolean(string key);
        DateTimeOffset GetDate(string key);
        Blob? GetBlob(string key);
        DictionaryObject? GetDictionary(string key);
        ArrayObject? GetArray(string key);
        Dictionary<string, object?> ToDictionary();
    }

    public interface IMutableDictionary : IDictionaryObject
    {
        new MutableDictionaryObject? GetDictionary(string key);
        new MutableArrayObject? GetArray(string key);
        IMutableDictionary SetValue(string key, object? value);
        IMutableDictionary SetString(string key, string? value);
        IMutableDictionary SetInt(string key, int value);
        IMutableDictionary SetLong(string key, long value);
        IMutableDictionary SetDouble(string key, double value);
        IMutableDictionary SetBoolean(string key, bool value);
        IMutableDictionary SetDate(string key, DateTimeOffset value);
        IMutableDictionary SetBlob(string key, Blob? value);
        IMutableDictionary SetDictionary(string key, DictionaryObject? value);
        IMutableDictionary SetArray(string key, ArrayObject? value);
        IMutableDictionary Remove(string key);
    }

    public interface IArray : IEnumerable<object?>
    {
        int Count { get; }
        IFragment this[int index] { get; }
        object? GetValue(int index);
        string? GetString(int index);
        int GetInt(int index);
        long GetLong(int index);
        double GetDouble(int index);
        bool GetBoolean(int index);
        DictionaryObject? GetDictionary(int index);
        ArrayObject? GetArray(int index);
        List<object?> ToList();
    }

    public interface IMutableArray : IArray
    {
        new MutableDictionaryObject? GetDictionary(int index);
        new MutableArrayObject? GetArray(int index);
        IMutableArray SetDictionary(int index, DictionaryObject? value);
        IMutableArray InsertDictionary(int index, DictionaryObject? value);
        IMutableArray AddValue(object? value);
        IMutableArray AddString(string? value);
        IMutableArray AddInt(int value);
        IMutableArray AddLong(long value);
        IMutableArray AddDouble(double value);
        IMutableArray AddBoolean(bool value);
        IMutableArray AddDictionary(DictionaryObject? value);
        IMutableArray AddArray(ArrayObject? value);
        IMutableArray RemoveAt(int index);
    }

    /// <summary>Conversions between the plain content and the objects handed to callers.</summary>
    internal static class Values
    {
        /// <summary>A value given by a caller, as it is kept in the content.</summary>
        public static object? ToPlain(object? value) => value switch
        {
            null => null,
            string or long or double or bool or ulong or Blob => value,
            int i => (long)i,
            short s => (long)s,
            byte b => (long)b,
            uint u => (long)u,
            sbyte sb => (long)sb,
            ushort us => (long)us,
            float f => (double)f,
            decimal m => (double)m,
            DateTimeOffset d => FormatDate(d),
            DateTime dt => FormatDate(new DateTimeOffset(dt.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dt, DateTimeKind.Utc) : dt)),
            DictionaryObject dict => dict.Content,
            ArrayObject array => array.Content,
            Document doc => doc.Content,
            IDictionaryObject idict => idict.ToDictionary().ToDictionary(x => x.Key, x => ToPlain(x.Value)),
            IDictionary dict => dict.Keys.Cast<object>().ToDictionary(k => k.ToString()!, k => ToPlain(dict[k])),
            IEnumerable list => list.Cast<object?>().Select(ToPlain).ToList(),
            Enum e => e.ToString(),
            _ => throw new ArgumentException($"Invalid type in document: {value.GetType()}"),
        };

        /// <summary>Content as it is handed to callers.</summary>
        public static object? ToObject(object? plain, string? dbPath) => plain switch
        {
            Dictionary<string, object?> d when Blob.IsBlobMeta(d) => Blob.FromMeta(d, dbPath),
            Dictionary<string, object?> d => new MutableDictionaryObject(d, dbPath),
            List<object?> l => new MutableArrayObject(l, dbPath),
            _ => plain,
        };

        public static string FormatDate(DateTimeOffset d) => d.ToString("o", CultureInfo.InvariantCulture);

        public static long ToLong(object? v) => v switch
        {
            long l => l,
            ulong u => unchecked((long)u),
            double d => (long)d,
            bool b => b ? 1 : 0,
            string s when long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) => l,
            _ => 0,
        };

        public static double ToDouble(object? v) => v switch
        {
            long l => l,
            ulong u => u,
            double d => d,
            bool b => b ? 1 : 0,
            string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) => d,
            _ => 0,
        };

        public static bool ToBoolean(object? v) => v switch
        {
            bool b => b,
            long l => l != 0,
            ulong u => u != 0,
            double d => d != 0,
            null => false,
            _ => true,
        };

        public static DateTimeOffset ToDate(object? v) =>
            v is string s && DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : default;

        public static object? DeepCopy(object? v) => v switch
        {
            Dictionary<string, object?> d => d.ToDictionary(x => x.Key, x => DeepCopy(x.Value)),
            List<object?> l => l.Select(DeepCopy).ToList(),
            _ => v,
        };
    }

    internal sealed class Fragment(object? value) : IFragment
    {
        public object? Value => value;
        public int Int => (int)Values.ToLong(value);
        public long Long => Values.ToLong(value);
        public bool Boolean => Values.ToBoolean(value);
    }

    public class DictionaryObject : IDictionaryObject
    {
        internal Dictionary<string, object?> Content { get; }
        internal string? DbPath { get; set; }

        internal DictionaryObject(Dictionary<string, object?> content, string? dbPath)
        {
            Content = content;
            DbPath = dbPath;
        }

        public int Count => Content.Count;
        public ICollection<string> Keys => Content.Keys;
        public IFragment this[string key] => new Fragment(GetValue(key));
        public bool Contains(string key) => Content.ContainsKey(key);
        public object? GetValue(string key) => Content.TryGetValue(key, out var v) ? Values.ToObject(v, DbPath) : null;
        public string? GetString(string key) => GetValue(key) as string;
        public int GetInt(string key) => (int)Values.ToLong(GetValue(key));
        public long GetLong(string key) => Values.ToLong(GetValue(key));
        public double GetDouble(string key) => Values.ToDouble(GetValue(key));
        public bool GetBoolean(string key) => Values.ToBoolean(GetValue(key));
        public DateTimeOffset GetDate(string key) => Values.ToDate(GetValue(key));
        public Blob? GetBlob(string key) => GetValue(key) as Blob;
        public DictionaryObject? GetDictionary(string key) => GetValue(key) as DictionaryObject;
        public ArrayObject? GetArray(string key) => GetValue(key) as ArrayObject;
        public Dictionary<string, object?> ToDictionary() => Content.ToDictionary(x => x.Key, x => ToNet(x.Value));

        internal static object? ToNet(object? v) => v switch
        {
            Dictionary<string, object?> d when !Blob.IsBlobMeta(d) => d.ToDictionary(x => x.Key, x => ToNet(x.Value)),
            List<object?> l => l.Select(ToNet).ToList(),
            _ => v,
        };

        public IEnumerator<KeyValuePair<string, object?>> GetEnumerator() =>
            Content.Select(x => new KeyValuePair<string, object?>(x.Key, Values.ToObject(x.Value, DbPath))).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MutableDictionaryObject : DictionaryObject, IMutableDictionary
    {
        public MutableDictionaryObject() : base(new Dictionary<string, object?>(), null) { }

        internal MutableDictionaryObject(Dictionary<string, object?> content, string? dbPath) : base(content, dbPath) { }

        public new MutableDictionaryObject? GetDictionary(string key) => GetValue(key) as MutableDictionaryObject;
        public new MutableArrayObject? GetArray(string key) => GetValue(key) as MutableArrayObject;

        public IMutableDictionary SetValue(string key, object? value) { Content[key] = Values.ToPlain(value); return this; }
        public IMutableDictionary SetString(string key, string? value) => SetValue(key, value);
        public IMutableDictionary SetInt(string key, int value) => SetValue(key, value);
        public IMutableDictionary SetLong(string key, long value) => SetValue(key, value);
        public IMutableDictionary SetDouble(string key, double value) => SetValue(key, value);
        public IMutableDictionary SetBoolean(string key, bool value) => SetValue(key, value);
        public IMutableDictionary SetDate(string key, DateTimeOffset value) => SetValue(key, value);
        public IMutableDictionary SetBlob(string key, Blob? value) => SetValue(key, value);
        public IMutableDictionary SetDictionary(string key, DictionaryObject? value) => SetValue(key, value);
        public IMutableDictionary SetArray(string key, ArrayObject? value) => SetValue(key, value);
        public IMutableDictionary Remove(string key) { Content.Remove(key); return this; }
    }

    public class ArrayObject : IArray
    {
        internal List<object?> Content { get; }
        internal string? DbPath { get; }

        internal ArrayObject(List<object?> content, string? dbPath)
        {
            Content = content;
            DbPath = dbPath;
        }

        public int Count => Content.Count;
        public IFragment this[int index] => new Fragment(index >= 0 && index < Content.Count ? GetValue(index) : null);
        public object? GetValue(int index) => Values.ToObject(Content[index], DbPath);
        public string? GetString(int index) => GetValue(index) as string;
        public int GetInt(int index) => (int)Values.ToLong(GetValue(index));
        public long GetLong(int index) => Values.ToLong(GetValue(index));
        public double GetDouble(int index) => Values.ToDouble(GetValue(index));
        public bool GetBoolean(int index) => Values.ToBoolean(GetValue(index));
        public DictionaryObject? GetDictionary(int index) => GetValue(index) as DictionaryObject;
        public ArrayObject? GetArray(int index) => GetValue(index) as ArrayObject;
        public List<object?> ToList() => Content.Select(DictionaryObject.ToNet).ToList();

        public IEnumerator<object?> GetEnumerator() => Content.Select(x => Values.ToObject(x, DbPath)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MutableArrayObject : ArrayObject, IMutableArray
    {
        public MutableArrayObject() : base(new List<object?>(), null) { }

        public MutableArrayObject(IList array) : base(array.Cast<object?>().Select(Values.ToPlain).ToList(), null) { }

        internal MutableArrayObject(List<object?> content, string? dbPath) : base(content, dbPath) { }

        public new MutableDictionaryObject? GetDictionary(int index) => GetValue(index) as MutableDictionaryObject;
        public new MutableArrayObject? GetArray(int index) => GetValue(index) as MutableArrayObject;
        public IMutableArray SetDictionary(int index, DictionaryObject? value) { Content[index] = Values.ToPlain(value); return this; }
        public IMutableArray InsertDictionary(int index, DictionaryObject? value) { Content.Insert(index, Values.ToPlain(value)); return this; }

        public IMutableArray AddValue(object? value) { Content.Add(Values.ToPlain(value)); return this; }
        public IMutableArray AddString(string? value) => AddValue(value);
        public IMutableArray AddInt(int value) => AddValue(value);
        public IMutableArray AddLong(long value) => AddValue(value);
        public IMutableArray AddDouble(double value) => AddValue(value);
        public IMutableArray AddBoolean(bool value) => AddValue(value);
        public IMutableArray AddDictionary(DictionaryObject? value) => AddValue(value);
        public IMutableArray AddArray(ArrayObject? value) => AddValue(value);
        public IMutableArray RemoveAt(int index) { Content.RemoveAt(index); return this; }
    }

    /// <summary>A stored revision of a document; deleted documents are not handed out.</summary>
    public class Document : IDictionaryObject, IDisposable
    {
        internal Dictionary<string, object?> Content { get; set; }
        internal Collection? Collection { get; set; }
        /// <summary>The revision this instance was read from (null for a new document).</summary>
        internal string? BaseRevisionID { get; set; }

        internal Document(Collection? collection, string id, string? revId, ulong sequence, Dictionary<string, object?> content)
        {
            Collection = collection;
            Id = id;
            RevisionID = revId;
            BaseRevisionID = revId;
            Sequence = sequence;
            Content = content;
        }

        public string Id { get; internal set; }
        public string? RevisionID { get; internal set; }
        public ulong Sequence { get; internal set; }

        /// <summary>
        /// Each read wraps the stored Content itself in a MutableDictionaryObject, and nested
        /// values also come back as mutable views over that same content. A dictionary or array
        /// read from a saved Document can therefore be cast to its mutable type and changed in
        /// place. In Couchbase Lite, a Document hands out immutable DictionaryObject and
        /// ArrayObject instances instead.
        /// </summary>
        private DictionaryObject Dict => new MutableDictionaryObject(Content, Collection?.Database.Path);

        public int Count => Content.Count;
        public ICollection<string> Keys => Content.Keys;
        public IFragment this[string key] => Dict[key];
        public bool Contains(string key) => Content.ContainsKey(key);
        public object? GetValue(string key) => Dict.GetValue(key);
        public string? GetString(string key) => Dict.GetString(key);
        public int GetInt(string key) => Dict.GetInt(key);
        public long GetLong(string key) => Dict.GetLong(key);
        public double GetDouble(string key) => Dict.GetDouble(key);
        public bool GetBoolean(string key) => Dict.GetBoolean(key);
        public DateTimeOffset GetDate(string key) => Dict.GetDate(key);
        public Blob? GetBlob(string key) => Dict.GetBlob(key);
        public DictionaryObject? GetDictionary(string key) => Dict.GetDictionary(key);
        public ArrayObject? GetArray(string key) => Dict.GetArray(key);
        public Dictionary<string, object?> ToDictionary() => Dict.ToDictionary();

        public MutableDocument ToMutable() =>
            new(Collection, Id, RevisionID, Sequence, (Dictionary<string, object?>)Values.DeepCopy(Content)!) { BaseRevisionID = BaseRevisionID };

        public string ToJSON() => Json.Serialize(Content, null);

        public IEnumerator<KeyValuePair<string, object?>> GetEnumerator() => Dict.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Dispose does nothing in this stub. In Couchbase Lite, disposing a document releases the
        /// native resources behind it.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class MutableDocument : Document, IMutableDictionary
    {
        public MutableDocument() : this(NewId()) { }

        public MutableDocument(string? id) : base(null, id ?? NewId(), null, 0, new Dictionary<string, object?>()) { }

        internal MutableDocument(Collection? collection, string id, string? revId, ulong sequence, Dictionary<string, object?> content)
            : base(collection, id, revId, sequence, content) { }

        private static string NewId() => "-" + Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('/', '_').Replace('+', '-');

        private MutableDictionaryObject MDict => new(Content, Collection?.Database.Path);

        public new MutableDictionaryObject? GetDictionary(string key) => MDict.GetDictionary(key);
        public new MutableArrayObject? GetArray(string key) => MDict.GetArray(key);

        public IMutableDictionary SetValue(string key, object? value) { MDict.SetValue(key, value); return this; }
        public IMutableDictionary SetString(string key, string? value) => SetValue(key, value);
        public IMutableDictionary SetInt(string key, int value) => SetValue(key, value);
        public IMutableDictionary SetLong(string key, long value) => SetValue(key, value);
        public IMutableDictionary SetDouble(string key, double value) => SetValue(key, value);
        public IMutableDictionary SetBoolean(string key, bool value) => SetValue(key, value);
        public IMutableDictionary SetDate(string key, DateTimeOffset value) => SetValue(key, value);
        public IMutableDictionary SetBlob(string key, Blob? value) => SetValue(key, value);
        public IMutableDictionary SetDictionary(string key, DictionaryObject? value) => SetValue(key, value);
        public IMutableDictionary SetArray(string key, ArrayObject? value) => SetValue(key, value);
        public IMutableDictionary Remove(string key) { Content.Remove(key); return this; }
    }

    /// <summary>
    /// Binary content kept beside the database under Attachments/, in a file named by the
    /// base64 SHA-1 digest ('/' written as '_') with the extension .blob.
    /// </summary>
    public sealed class Blob
    {
        private byte[]? content;
        private string? dbPath;

        public Blob(string contentType, byte[] content)
        {
            ContentType = contentType;
            this.content = content;
            Length = content.LongLength;
            Digest = "sha1-" + Convert.ToBase64String(SHA1.HashData(content));
        }

        private Blob(string? contentType, string digest, long length, string? dbPath)
        {
            ContentType = contentType;
            Digest = digest;
            Length = length;
            this.dbPath = dbPath;
        }

        public string? ContentType { get; }
        public string Digest { get; }
        public long Length { get; }

        public byte[]? Content => content ?? (FilePath(dbPath) is { } p && File.Exists(p) ? File.ReadAllBytes(p) : null);

        public Stream? ContentStream => content != null ? new MemoryStream(content, false)
            : FilePath(dbPath) is { } p && File.Exists(p) ? File.OpenRead(p) : null;

        internal static string BlobDir(string dbPath) => System.IO.Path.Combine(dbPath, "Attachments");

        private string? FilePath(string? dir) =>
            dir == null ? null : System.IO.Path.Combine(BlobDir(dir), Digest["sha1-".Length..].Replace('/', '_') + ".blob");

        /// <summary>Writes the content into the database's attachment folder (once per digest).</summary>
        internal void Install(string dbPath)
        {
            var path = FilePath(dbPath)!;
            if (!File.Exists(path))
            {
                var bytes = Content ?? throw new InvalidOperationException($"Blob {Digest} has no content");
                Directory.CreateDirectory(BlobDir(dbPath));
                var tmp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
                File.WriteAllBytes(tmp, bytes);
                File.Move(tmp, path, true);
            }
            this.dbPath = dbPath;
        }

        internal Dictionary<string, object?> ToMeta() => new()
        {
            ["@type"] = "blob",
            ["content_type"] = ContentType,
            ["digest"] = Digest,
            ["length"] = Length,
        };

        internal static bool IsBlobMeta(Dictionary<string, object?> d) =>
            d.TryGetValue("@type", out var t) && t is "blob" && d.TryGetValue("digest", out var g) && g is string;

        internal static Blob FromMeta(Dictionary<string, object?> d, string? dbPath) =>
            new(d.TryGetValue("content_type", out var ct) ? ct as string : null, (string)d["digest"]!,
                d.TryGetValue("length", out var l) ? Values.ToLong(l) : 0, dbPath);
    }
}
