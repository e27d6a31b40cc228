/*
 * Helpers around a Couchbase Lite database. They open it under a process-wide lock, map blob
 * digests to keys and keys to file names in the database's Attachments folder, and query either
 * the latest sequence or one document's metadata.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.CBL;

public static class Utility
{
	const string				BlobDigestPrefix = "sha1-";
	const string				BlobFileExtension = ".blob";
	// open database should use a sync lock
	static readonly object		openDBLock = new();

	public static Database OpenDatabase(string name, DatabaseConfiguration? configuration = null)
	{
		lock ( openDBLock )
		{
			return new Database(name, configuration);
		}
	}

	public static string? GetKeyFromDigest(string? digest)
	{
		// A digest no longer than the prefix yields null. Otherwise only the prefix's length is
		// cut off, so 'sha1-abc' gives 'abc'.
		if ( string.IsNullOrEmpty(digest) || digest.Length <= BlobDigestPrefix.Length )
			return null;

		return digest[BlobDigestPrefix.Length..];
	}

	public static string? GetFileNameFromKey(string? blobKey)
	{
		// 'ab/cd' becomes 'ab_cd.blob'. A null key yields just '.blob', because null concatenated
		// with a string gives the string.
		return blobKey?.Replace('/', '_') + BlobFileExtension;
	}

	public static string GetKeyFromFileName(string fileName)
	{
		// Reverses GetFileNameFromKey: it strips the five-character extension and turns
		// underscores back into slashes. A name shorter than the extension makes the range throw.
		return fileName[..^BlobFileExtension.Length].Replace('_', '/');
	}

	public static string GetBlobDirPath(string databasePath)
	{
		return Path.Combine(databasePath, "Attachments");
	}

	public static string? GetBlobFilePath(string databasePath, string blobKey)
	{
		var fileName = GetFileNameFromKey(blobKey);
		// Builds the same Attachments folder path as GetBlobDirPath, plus the encoded file name.
		return Path.Combine(databasePath, "Attachments", fileName);
	}

	public static IEnumerable<string> EnumerateBlobKeys(string databasePath)
	{
		DirectoryInfo dirinfo = new(GetBlobDirPath(databasePath));
		// A missing folder gives an empty sequence. Otherwise .blob files are mapped back to keys
		// lazily, as the caller enumerates.
		return dirinfo.Exists ? dirinfo.EnumerateFiles($"*{BlobFileExtension}").Select(fi => GetKeyFromFileName(fi.Name)) : [ ];
	}

	public static long QueryLastSequence(Database db)
	{
		var select   = new[ ] { Meta.ID, Meta.IsDeleted, Meta.Sequence }.Select(x => SelectResult.Expression(x)).ToArray();
		// IsDeleted OR IsDeleted != true matches both live and deleted documents, so deleted
		// documents also count toward the last sequence.
		var deleted  = Meta.IsDeleted.Or(Meta.IsDeleted.NotEqualTo(Expression.Boolean(true)));
		using var query = QueryBuilder.Select(select)
										.From(DataSource.Database(db))
										.Where(deleted)
										.OrderBy(Ordering.Expression(Meta.Sequence).Descending())
										.Limit(Expression.Int(1));

		// Sorting by sequence descending with a limit of 1 leaves the highest sequence. A database
		// with no rows gives 0.
		var result = query.Execute()?.FirstOrDefault();

		return result is null ? 0 : result.GetLong(MetaResult.Sequence);
	}

	public static Result? QueryDocument(Database db, string id)
	{
		var select = new[ ]
					{
						Meta.ID, Meta.IsDeleted, Meta.Sequence, Meta.RevisionID
					}.Select(x => SelectResult.Expression(x))
					.ToArray();

		var deleted = Meta.IsDeleted.Or(Meta.IsDeleted.NotEqualTo(Expression.Boolean(true)));
		using var query = QueryBuilder.Select(select)
										.From(DataSource.Database(db))
										.Where(deleted.And(Meta.ID.EqualTo(Expression.String(id))));

		// Returns the id, deleted flag, sequence and revision id for the given id, whether deleted
		// or not, or null when nothing matches.
		return query.Execute()?.FirstOrDefault();
	}
}
