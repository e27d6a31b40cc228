using System.Buffers;
using System.Collections;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// 객체를 비교하기 위한 다양한 구현
    /// </summary> 
    public static class ComparerExtensions
    {
        /// <summary>
        /// null-safe하게 Deep비교 
        /// </summary>
        public static bool SafeDeepEquals<T>(this T? a, T? b) where T : IDeepEquatable<T>
        {
            // Two nulls are equal; one null is never equal to a non-null.
            if (a is not null && b is not null)
                return a.DeepEquals(b);
            return a is null && b is null;
        }
        /// <summary>
        /// null-safe하게 Deep비교 
        /// </summary>
        public static bool SafeDeepEquals<T>(this T? a, T? b) where T : struct, IDeepEquatable<T>
        {
            if (a.HasValue && b.HasValue)
                return a.Value.DeepEquals(b.Value);
            return !a.HasValue && !b.HasValue;
        }
        /// <summary>
        /// null-safe하게 enum 비교 
        /// </summary>
        public static bool SafeEnumEquals<T>(this T? a, T? b) where T : struct, Enum
        {
            if (a.HasValue && b.HasValue)
                return EqualityComparer<T>.Default.Equals(a.Value, b.Value);
            return !a.HasValue && !b.HasValue;
        }
        /// <summary>
        /// null-safe하게 문자열 비교 
        /// </summary>
        public static bool SafeStringEquals(this string? a, string? b)
        {
            if (a is not null && b is not null)
                return a == b;
            return a is null && b is null;
        }
        /// <summary>
        /// JsonSerializer를 통해 Json 문자열로 변환 후 비교
        /// </summary>
        public static bool DeepEqualsByJsonSerializer<T>(this T? a, T? b)
        {
            if (a is not null && b is not null)
                return a.SerializeToJsonString() == b.SerializeToJsonString();
            return a is null && b is null;
        }
        /// <summary>
        /// Enumerable 순서까지 비교
        /// </summary>
        public static bool OrderedDeepEquals<T>(this IEnumerable<T>? a, IEnumerable<T>? b) where T : class, IDeepEquatable<T>
        {
            // A null sequence is treated as empty, so null and an empty sequence are equal.
            return (a ?? Enumerable.Empty<T>()).SequenceEqual(b ?? Enumerable.Empty<T>(), new DeepEqComparer<T>());
        }
        /// <summary>
        /// Enumerable 순서 무시하고 비교
        /// </summary>
        public static bool UnorderedDeepEquals<T>(this IEnumerable<T>? a, IEnumerable<T>? b) where T : class, IIDHolder, IDeepEquatable<T>
        {
            // Sorting by id makes the result independent of order; items with the same id keep
            // their relative order because OrderBy is stable.
            return (a ?? Enumerable.Empty<T>()).OrderBy(x => x.id).SequenceEqual((b ?? Enumerable.Empty<T>()).OrderBy(x => x.id), new DeepEqComparer<T>());
        }
        /// <summary>
        /// Enumerable 순서 무시하고 비교
        /// </summary>
        public static bool UnorderedDeepEquals<T, U>(this IEnumerable<T>? a, IEnumerable<T>? b, Func<T, U> keySelector) where T : class, IDeepEquatable<T>
        {
            return (a ?? Enumerable.Empty<T>()).OrderBy(keySelector).SequenceEqual((b ?? Enumerable.Empty<T>()).OrderBy(keySelector), new DeepEqComparer<T>());
        }
        /// <summary>
        /// null-safe하게 IList(배열) 비교
        /// </summary>
        public static bool SafeDeepEquals(this IList<string>? a, IList<string>? b)
        {
            // Null is treated as an empty list, so null and an empty list are equal.
            int lenA = (a is not null) ? a.Count : 0;
            int lenB = (b is not null) ? b.Count : 0;
            if (lenA != lenB)
                return false;
            for (int i = 0; i < lenA; i++)
            {
                if (a![i] != b![i]) return false;
            }
            return true;
        }
        /// <summary>
        /// 일치하는 모든 Json 프로퍼티
        /// </summary>
        public static bool SafeDeepEquals(this Dictionary<string, JsonElement>? a, Dictionary<string, JsonElement>? b)
        {
            int lenA = a?.Count ?? 0;
            int lenB = b?.Count ?? 0;
            if (lenA != lenB) return false;
            // Returns early so that a! below is never dereferenced when a is null.
            if (lenA == 0) return true;
            foreach (string key in a!.Keys)
            {
                // Equal counts and every key of a found in b mean the key sets are equal.
                if (!b!.TryGetValue(key, out JsonElement elem2))
                    return false;
                if (!elem2.JsonCompare(a[key]))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// zip은 오름차순으로 정렬된 두 열거자를 짝지어서 하나로 만들지만
        /// 이 함수는 일치/불일치 및 각각에만 존재하는 항목을 unzip할 수 있는 데이터를 생성
        /// 원소 타입의 Comparer가 정의되어 있다면 첫 번째 인자만으로 호출 가능
        /// </summary> 
        public static IEnumerable<(T?, T?)> ComparedZip<T>(this IEnumerable<T>? a, IEnumerable<T>? b, IComparer<T>? comparer)
        {
            return new ComparedZipEnumerator<T>(a, b, comparer);
        }
        /// <summary>
        /// ComparedZip과 동일하지만 각각의 원소에 배열 상 인덱스도 함께 리턴
        /// </summary> 
        public static IEnumerable<(T?, T?, int, int)> IndexedComparedZip<T>(this IEnumerable<T>? a, IEnumerable<T>? b, IComparer<T>? comparer)
        {
            return new IndexedComparedZipEnumerator<T>(a, b, comparer);
        }
        /// <summary>
        /// 원소 타입의 Comparer가 정의되어 있다면 첫 번째 인자만으로 호출 가능
        /// </summary> 
        public static IEnumerable<(T?, T?)> ComparedZip<T>(this IEnumerable<T>? a, IEnumerable<T>? b)
        {
            return a.ComparedZip(b, Comparer<T>.Default);
        }
        /// <summary>
        /// 원소 타입의 Comparer가 정의되어 있다면 첫 번째 인자만으로 호출 가능
        /// </summary> 
        public static IEnumerable<(T?, T?, int, int)> IndexedComparedZip<T>(this IEnumerable<T>? a, IEnumerable<T>? b)
        {
            return a.IndexedComparedZip(b, Comparer<T>.Default);
        }
        /// <summary>
        /// string 값 기준으로 비교하는 ComparedZip
        /// (empty(""), 빈 문자열(null) 구분하기 위한)
        /// </summary> 
        public static IEnumerable<(T?, T?)> StringZip<T>(this IEnumerable<T>? a, IEnumerable<T>? b, Func<T, string?> keySelector)
        {
            // Comparer<string>.Default sorts a null key before the empty string, so the two are
            // never paired.
            return a.ComparedZip(b, new ComparerAdapter<T>((T x, T y) => Comparer<string>.Default.Compare(keySelector(x), keySelector(y))));
        }
        /// <summary>
        /// string 값 기준으로 비교하는 ComparedZip
        /// 첫 번째 인자의 항목에만 존재할 경우에만 제외
        /// </summary> 
        public static IEnumerable<(T, T?)> StringZipRestrict1<T>(this IEnumerable<T>? a, IEnumerable<T>? b, Func<T, string?> keySelector)
        {
            // Drops items that exist only in b; a null element in a would be dropped as well.
            return a.StringZip(b, keySelector).Where(x => x.Item1 is not null)!;
        }
        /// <summary>
        /// string 값 기준으로 비교하는 ComparedZip
        /// (인덱스도 함께 리턴)
        /// </summary> 
        public static IEnumerable<(T?, T?, int, int)> IndexedStringZip<T>(this IEnumerable<T>? a, IEnumerable<T>? b, Func<T, string?> keySelector)
        {
            return a.IndexedComparedZip(b, new ComparerAdapter<T>((T x, T y) => Comparer<string>.Default.Compare(keySelector(x), keySelector(y))));
        }
        /// <summary>
        /// string 값 기준으로 비교하는 ComparedZip
        /// (인덱스도 함께 리턴)
        /// 첫 번째 인자의 항목에만 존재할 경우에만 제외
        /// </summary> 
        public static IEnumerable<(T, T?, int, int)> IndexedStringZipRestrict1<T>(this IEnumerable<T>? a, IEnumerable<T>? b, Func<T, string?> keySelector)
        {
            return a.IndexedStringZip(b, keySelector).Where(x => x.Item1 is not null)!;
        }
        /// <summary>
        /// id 값 기준으로 비교하는 StringZip
        /// </summary> 
        public static IEnumerable<(T?, T?)> IdZip<T>(this IEnumerable<T>? a, IEnumerable<T>? b) where T : IIDHolder
        {
            return a.StringZip(b, x => x.id);
        }
        /// <summary>
        /// id 값 기준으로 비교하는 StringZip
        /// 양측 항목이 모두 존재할 경우에만 포함 
        /// </summary> 
        public static IEnumerable<(T, T)> IdZipNotNull<T>(this IEnumerable<T>? a, IEnumerable<T>? b) where T : IIDHolder
        {
            // Keeps only ids found in both sequences.
            return a.IdZip(b).Where(x => x.Item1 is not null && x.Item2 is not null)!;
        }
        /// <summary>
        /// id 값 기준으로 비교하는 StringZip
        /// 첫 번째 인자의 항목에만 존재할 경우에만 포함 
        /// </summary> 
        public static IEnumerable<(T, T?)> IdZipRestrict1<T>(this IEnumerable<T>? a, IEnumerable<T>? b) where T : IIDHolder
        {
            return a.IdZip(b).Where(x => x.Item1 is not null)!;
        }
        /// <summary>
        /// id 값 기준으로 비교하는 StringZip
        /// (인덱스도 함께 리턴)
        /// </summary> 
        public static IEnumerable<(T?, T?, int, int)> IndexedIdZip<T>(this IEnumerable<T>? a, IEnumerable<T>? b) where T : IIDHolder
        {
            return a.IndexedStringZip(b, x => x.id);
        }
        /// <summary>
        /// id 값 기준으로 비교하는 IndexedIdZip
        /// (인덱스도 함께 리턴)
        /// 첫 번째 인자의 항목에만 존재할 경우에만 포함 
        /// </summary> 
        public static IEnumerable<(T, T?, int, int)> IndexedIdZipRestrict1<T>(this IEnumerable<T>? a, IEnumerable<T>? b) where T : IIDHolder
        {
            return a.IndexedIdZip(b).Where(x => x.Item1 is not null)!;
        }
        /// <summary>
        /// Compares two byte sequences whose segment boundaries may differ, without copying.
        /// </summary>
        public static bool SequenceEquals(this ReadOnlySequence<byte> a, ReadOnlySequence<byte> b)
        {
            // With equal lengths, one remaining count bounds both sides.
            if (a.Length != b.Length)
                return false;

            SequencePosition posA = a.Start;
            SequencePosition posB = b.Start;

            ReadOnlyMemory<byte> memA = default;
            ReadOnlyMemory<byte> memB = default;

            int idxA = 0;
            int idxB = 0;
            long remaining = a.Length;

            while (remaining > 0)
            {
                // A에서 새로운 메모리 세그먼트 가져오기
                if (idxA == memA.Length)
                {
                    a.TryGet(ref posA, out memA, advance: true);
                    idxA = 0;
                }

                // B에서 새로운 메모리 세그먼트 가져오기
                if (idxB == memB.Length)
                {
                    b.TryGet(ref posB, out memB, advance: true);
                    idxB = 0;
                }

                // 비교할 수 있는 최소 길이 결정
                int chunkSize = Math.Min(memA.Length - idxA, memB.Length - idxB);

                // 실제 데이터 비교
                if (!memA.Span.Slice(idxA, chunkSize).SequenceEqual(memB.Span.Slice(idxB, chunkSize)))
                {
                    return false;
                }

                idxA += chunkSize;
                idxB += chunkSize;
                remaining -= chunkSize;
            }

            return true;
        }

    }
}
