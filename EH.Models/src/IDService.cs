/*
 * Generates identifiers. New assets, associations, clips, markers and attachments each get a
 * random GUID written as 32 hex digits without hyphens. A configuration id is instead hashed
 * deterministically from user, class id and workspace.
 */
using System.Security.Cryptography;
using System.Text;

namespace CYLAREX.EDIUS.Hub
{
    public class IDService : IIDService
    {
        public virtual string CreateNewAssetID()
        {
            return Guid.NewGuid().ToString("N");
        }
        public virtual string CreateNewAssociationID()
        {
            return Guid.NewGuid().ToString("N");
        }
        public virtual string CreateNewClipID()
        {
            return Guid.NewGuid().ToString("N");
        }
        public virtual string CreateNewMarkerID()
        {
            return Guid.NewGuid().ToString("N");
        }
        public virtual string CreateNewAttachmentID()
        {
            return Guid.NewGuid().ToString("N");
        }
        public string CreateConfigurationId(string user, string classId, string workspace)
        {
            // A null user becomes empty, so null and empty users give the same id. The same three
            // inputs always yield the same 32-character lowercase hex MD5 digest.
            var originalId = $"{user ?? ""}.{classId}.{workspace}";
            var bytes = Encoding.UTF8.GetBytes(originalId);
            var md5 = MD5.Create();
            var hashBytes = md5.ComputeHash(bytes);

            var sb = new StringBuilder();
            foreach (byte b in hashBytes)
            {
                sb.Append(b.ToString("x2"));
            }

            return sb.ToString();
        }
    }

}
