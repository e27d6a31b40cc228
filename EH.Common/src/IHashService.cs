/*
 * Returns string hashes of any number of objects, optionally using GetHashOptions or a chosen
 * HashAlgorithm.
 */
using System.Security.Cryptography;

namespace CYLAREX.EDIUS.Hub
{
    public interface IHashService
    {
        string GetHashOfAlgorithm(GetHashOptions options, HashAlgorithm algo, params object[] objects);
        string GetHash(params object[] objects);
        string GetHash2(GetHashOptions options, params object[] objects);
    }
}
