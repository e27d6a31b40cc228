/*
 * Gathers general helpers: JSON serialization through one shared options object, JSON-based deep
 * copy, list and enumerable conveniences, clearing read-only flags and copying directories,
 * pagination and Base64 encoding of streams. The serializer-based helpers read
 * CustomJsonSerializerOptions each time they run, so replacing it through
 * SetEHubGlobalJsonSerializerOptions changes every later call, including DuplicateViaJson. The
 * other helpers keep no state and do not depend on each other.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;

namespace CYLAREX.EDIUS.Hub;

public static class EHCommonExtensions
{
    //---------------------------
    // Json (de)serializer
    //---------------------------

    // Http API 요청/응답 메시지 처리용
    public static JsonSerializerOptions CustomJsonSerializerOptions = GetJsonSerializerOptions();

    /// <summary>
    /// Configures the caller's options in place with SetupForEdius, then makes that same object the
    /// shared one, so the caller's instance and the field refer to the same options afterwards.
    /// System.Text.Json rejects changes to options that have already been used, so pass options
    /// that have not serialized anything yet.
    /// </summary>
    public static void SetEHubGlobalJsonSerializerOptions(this JsonSerializerOptions options)
    {
        CustomJsonSerializerOptions = SetupForEdius(options);
    }

    // JSON option set function for EDIUS HTTP API data model
    public static JsonSerializerOptions SetupForEdius(this JsonSerializerOptions options)
    {
        // Null-valued members are left out of written JSON. When reading, a member that is absent
        // keeps whatever value the target type's constructor set.
        options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
        // Enums are written and read as their names rather than their numbers.
        options.Converters.Add(new JsonStringEnumConverter());
        options.Encoder = JavaScriptEncoder.Create(UnicodeRanges.All);
        return options;
    }

    // default option & convention for HttpAPI request/response
    public static JsonSerializerOptions GetJsonSerializerOptions()
    {
        var default_options = new JsonSerializerOptions();
        return default_options.SetupForEdius();
    }

    // Serialize/Deserialize with "CustomJsonSerializerOptions"
    public static byte[] SerializeToJsonUtf8Bytes<T>(this T value)
    {
        return JsonSerializer.SerializeToUtf8Bytes(value, CustomJsonSerializerOptions);
    }
    public static Task SerializeToJsonAsync<T>(this T value, Stream stream, CancellationToken cancellation = default(CancellationToken))
    {
        return JsonSerializer.SerializeAsync(stream, value, CustomJsonSerializerOptions, cancellation);
    }
    public static string SerializeToJsonString(this object value)
    {
        return JsonSerializer.Serialize(value, CustomJsonSerializerOptions);
    }
    public static string SerializeToJsonString(this JsonElement value)
    {
        return JsonSerializer.Serialize(value, CustomJsonSerializerOptions);
    }
    public static T DeserializeJsonUtf8Bytes<T>(this ReadOnlySpan<byte> utf8)
    {
        // A JSON null literal comes back as default(T), even though the return type is not
        // nullable.
        return JsonSerializer.Deserialize<T>(utf8, CustomJsonSerializerOptions);
    }
    public static T DeserializeJsonUtf8Bytes<T>(this byte[] utf8)
    {
        return JsonSerializer.Deserialize<T>(utf8, CustomJsonSerializerOptions);
    }
    public static T DeserializeJsonString<T>(this string json_str)
    {
        return JsonSerializer.Deserialize<T>(json_str, CustomJsonSerializerOptions);
    }
    public static T DeserializeStream<T>(this Stream json_stream)
    {
        return JsonSerializer.Deserialize<T>(json_stream, CustomJsonSerializerOptions);
    }
    public static ValueTask<T> DeserializeStreamAsync<T>(this Stream json_stream, CancellationToken cancellation = default)
    {
        return JsonSerializer.DeserializeAsync<T>(json_stream, CustomJsonSerializerOptions, cancellation);
    }
    public static ValueTask<object> DeserializeStreamAsync(this Stream json_stream, Type type, CancellationToken cancellation = default)
    {
        return JsonSerializer.DeserializeAsync(json_stream, type, CustomJsonSerializerOptions, cancellation);
    }

    public static JsonElement ObjectToJsonElement(this object value)
    {
        // Serializing as object makes the serializer use the value's runtime type, so members of a
        // derived type are written too.
        return JsonSerializer.SerializeToElement<object>(value, CustomJsonSerializerOptions);
    }

    public static JsonElement StringToJsonElement(this string json_str)
    {
        // The document is disposed when the method ends, so the root is cloned to get an element
        // that stays valid afterwards. Parsing uses default document options, not the shared
        // serializer options.
        using var doc = JsonDocument.Parse(json_str);
        return doc.RootElement.Clone();
    }

    public static T JsonElementTo<T>(this JsonElement je)
    {
        return JsonSerializer.Deserialize<T>(je, CustomJsonSerializerOptions);
    }
    public static T? JsonElementTo<T>(this JsonElement? je) where T : class
    {
        // A missing element gives null without calling the deserializer.
        if (je is not { } v) return null;
        return v.JsonElementTo<T>();
    }

    //---------------------------
    // Duplicate
    //---------------------------
    public static T DuplicateViaJson<T>(this T t)
    {
        // Makes a deep copy by round-tripping through JSON text. Only members the serializer
        // writes survive. Because nulls are skipped on write, a member that is null in the source
        // gets its constructor default in the copy.
        var option = CustomJsonSerializerOptions;
        string newtemplate_str = JsonSerializer.Serialize(t, option);
        return JsonSerializer.Deserialize<T>(newtemplate_str, option)!;
    }

    public static T Duplicate<T>(this T t)
    {
        return t.DuplicateViaJson();
    }
    public static IEnumerable<T> DuplicateEach<T>(this IEnumerable<T> t)
    {
        // Lazy: nothing is copied until the result is enumerated, and each enumeration makes fresh
        // copies.
        return t.Select(x => x.DuplicateViaJson());
    }

    //---------------------------
    // List
    //---------------------------
    public static List<T> AddToList<T>(this IEnumerable<T> collection, List<T> list)
    {
        // Appends to the caller's list and returns that same list for chaining.
        list.AddRange(collection);
        return list;
    }

    public static List<T> AddIfNotNull<T>(this List<T> list, T? t)
    {
        // 클래스, 구조체 모두 처리
        if (t is not null)
        {
            list.Add(t);
        }
        return list;
    }

    // list expansion
    public static bool IsNullOrEmpty<T>(this ICollection<T>? t)
    {
        return t == null || t.Count == 0;
    }

    // enumerable expansion
    public static IEnumerable<T> SafeConcat<T>(this IEnumerable<T>? first, IEnumerable<T>? second)
    {
        return (first ?? Enumerable.Empty<T>()).Concat(second ?? Enumerable.Empty<T>());
    }

    // return true : removed, false : not found
    public static bool RemoveOne<T>(this List<T> t, Predicate<T> match)
    {
        // Only the first match is removed; later matches stay in the list.
        var index = t.FindIndex(match);
        if (index < 0) return false;

        t.RemoveAt(index);
        return true;
    }

    // 인덱스 지정 버전
    public static T? FindAndRemove<T>(this List<T> t, int startIndex, Predicate<T> match) where T : class
    {
        // FindIndex throws ArgumentOutOfRangeException when startIndex is outside 0..Count. A miss
        // returns null and leaves the list unchanged.
        var index = t.FindIndex(startIndex, match);
        if (index < 0) return null;

        var result = t[index];
        t.RemoveAt(index);
        return result;
    }

    // 인덱스 미지정 버전 (처음부터 찾음)
    public static T? FindAndRemove<T>(this List<T> t, Predicate<T> match) where T : class
    {
        return t.FindAndRemove(0, match);
    }

    // Directory copy
    public static void UncheckReadOnly(this DirectoryInfo srcDir, bool recursive)
    {
        if (!srcDir.Exists)
        {
            throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + srcDir.FullName);
        }

        // XOR clears the ReadOnly bit here only because the check just above proved the bit is
        // set.
        if ((srcDir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            File.SetAttributes(srcDir.FullName, srcDir.Attributes ^ FileAttributes.ReadOnly);

        // Subdirectories are listed once up front and are walked only when recursive is true. The
        // directory's own files are handled either way.
        DirectoryInfo[] dirs = srcDir.GetDirectories();

        FileInfo[] files = srcDir.GetFiles();
        foreach (FileInfo file in files)
        {
            if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                File.SetAttributes(file.FullName, file.Attributes ^ FileAttributes.ReadOnly);
        }

        if (recursive)
        {
            foreach (DirectoryInfo subdir in dirs)
            {
                UncheckReadOnly(new DirectoryInfo(subdir.FullName), recursive);
            }
        }
    }

    public static void CopyTo(this DirectoryInfo srcDir, string dstDirPath, bool copySubDirs)
    {
        if (!srcDir.Exists)
        {
            throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + srcDir.FullName);
        }

        if (!Directory.Exists(dstDirPath))
        {
            Directory.CreateDirectory(dstDirPath);
        }

        DirectoryInfo[] dirs = srcDir.GetDirectories();

        FileInfo[] files = srcDir.GetFiles();
        foreach (FileInfo file in files)
        {
            string tempPath = Path.Combine(dstDirPath, file.Name);
            // Overwrite is off, so a same-named file already in the destination makes this throw
            // IOException and stops the copy partway.
            file.CopyTo(tempPath, false);
        }

        // Each subdirectory goes to a same-named folder under the destination; the recursive call
        // creates that folder.
        if (copySubDirs)
        {
            foreach (DirectoryInfo subdir in dirs)
            {
                string tempPath = Path.Combine(dstDirPath, subdir.Name);
                CopyTo(new DirectoryInfo(subdir.FullName), tempPath, copySubDirs);
            }
        }
    }

    /// <summary>
    /// A null list gives a new empty list. With neither start nor count, the same list instance is
    /// returned; in every other case a new list is built. Example: for 10 items, start 2 and count
    /// 3 give the items at indexes 2, 3 and 4, while count alone takes from the front.
    /// </summary>
    public static List<T> Pagenation<T>(this List<T> self, int? start, int? count)
    {
        if (self == null) return (new List<T>());
        if ((start is null) && (count is null)) return (self);
        if (start is not null && count is not null)
        {
            return (self.Skip(start.Value).Take(count.Value).ToList());
        }
        if (start is not null)
        {
            return (self.Skip(start.Value).ToList());
        }
        return (self.Take(count!.Value).ToList());
    }

    public static List<T> ScalarToList<T>(this T t)
    {
        return new List<T>() { t };
    }
    /// <summary>
    /// A null side is padded with nulls for every element of the other side. When both sides are
    /// present, Zip stops at the shorter one and drops the rest.
    /// </summary>
    public static IEnumerable<(T1?, T2?)> SafeZip<T1, T2>(this IEnumerable<T1>? e1, IEnumerable<T2>? e2) where T1 : class where T2 : class
    {
        if (e1 is null && e2 is null)
        {
            return (Enumerable.Empty<(T1?, T2?)>());
        }
        else if (e1 is null)
        {
            return e2!.Select(x => ((T1?)null, x));
        }
        else if (e2 is null)
        {
            return e1!.Select(x => (x, (T2?)null));
        }
        else
        {
            return e1.Zip(e2!, (first, second) => (first, second));
        }
    }

    public static DateTime ValueOrMin(this DateTime? dateTime)
    {
        return dateTime ?? DateTime.MinValue;
    }
    // Stream to Base64 encoding
    public static string ToBase64(this Stream stream)
    {
        // Seekable streams are rewound so the whole content is encoded whatever the current
        // position; other streams are encoded from where they stand. The stream is left at its end
        // and is not disposed.
        if (stream.CanSeek)
        {
            stream.Position = 0;
        }
        using (MemoryStream memory = new MemoryStream())
        {
            stream.CopyTo(memory);
            string result = Convert.ToBase64String(memory.ToArray());
            return result;
        }
    }
}
