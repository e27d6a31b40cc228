/*
 * Refers to a blob already stored for the database, by a key given directly or derived from a
 * digest. On demand it opens that blob as a read-only file under the database path.
 */
using System.Security.Cryptography;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class ExistingBlobHolder : IBlobHolder, ICBLBlobHolder
{
	private string? blobKey;
	private string? databasePath;

	public bool DeepEquals(IBlobHolder value) => BlobKey == (value as ICBLBlobHolder)?.BlobKey;

	public static ExistingBlobHolder FromDigest(string? databasePath, string digest) =>
		new ExistingBlobHolder(databasePath, Utility.GetKeyFromDigest(digest));

	public static ExistingBlobHolder FromKey(string? databasePath, string key) => new ExistingBlobHolder(databasePath, key);
	private ExistingBlobHolder(string? databasePath, string key)
	{
		this.databasePath = databasePath;
		this.blobKey = key;
	}

	public Stream? GetBlob()
	{
		// A missing path is an internal error, while an empty key just yields no stream.
		if (String.IsNullOrEmpty(databasePath))
			throw new EHubException(EHubError.Internal);
		if (String.IsNullOrEmpty(blobKey))
			return null;

		// FileShare.ReadWrite lets others keep reading or writing the file while it is open. The
		// caller owns the returned stream and must dispose it.
		return new FileStream(Utility.GetBlobFilePath(databasePath, blobKey), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
	}

	public string BlobKey => blobKey!;
}
