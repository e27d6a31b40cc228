/*
 * Wraps new byte content in a Couchbase Lite Blob. It is keyed by the Base64 SHA-1 hash of the
 * content, so holders with identical bytes share a key.
 */
using System.Security.Cryptography;
using System.Text.Json.Serialization;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CreatingBlobHolder : IBlobHolder, ICBLBlobHolder
{
	/// <summary>
	/// Equality compares only BlobKey, so content type is ignored. Holders that are not
	/// ICBLBlobHolder never match.
	/// </summary>
	public bool DeepEquals(IBlobHolder value) => BlobKey == (value as ICBLBlobHolder)?.BlobKey;

	public CreatingBlobHolder(string contentType, byte[] content)
	{
		using var hash = SHA1.Create();
		var blobHash = hash.ComputeHash(content);
		BlobKey = Convert.ToBase64String(blobHash);
		Blob = new Blob(contentType, content);
	}

	public Stream? GetBlob() => Blob?.ContentStream;
	public string BlobKey { get; }
	public Blob? Blob { get; }
}
