/*
 * Supplies shared sample attachment data for the OpenAPI example filters that derive from it.
 * BuildAttachment assembles a thumbnail-type attachment with a JPEG content type and user data,
 * calling BuildThumbnail, which relies on the base class's BuildPosition and BuildFrameSize
 * helpers. Identity, size and content fields are left unset so each derived filter fills in only
 * what its request or response example needs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    [ExcludeFromCodeCoverage]
    public class AttachmentExample : AssetExample
    {
        public static string ParentAssetRevision => "1-c642f3e356cb4398bc4fadaf8ff90cc8";

        /// <summary>
        /// Base64 text that the request filter copies into the attachment's content field; nothing
        /// in this class reads it.
        /// </summary>
        public static string base64_jpeg = "/9j/4AAQSkZJRgABAQEAkACQAAD/2wBDAAIBAQIBAQICAgICAgICAwUDAwMDAwYEBAMFBwYHBwcGBwcICQsJCAgKCAcHCg0KCgsMDAwMBwkODw0MDgsMDAz/2wBDAQICAgMDAwYDAwYMCAcIDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAz/wAARCAAQABADASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwD81fgj8RvD3x/0ySGwjMOsLa+VeaLNH9uuBAoyVijY51KyXlvIJ+1wDJidwMV5r8dP2Jpobdta8DRreQyWz376PDc/a2kt1+/c6fNgfbLdf41wJ4OkqDBavsD9kT4E+Bf2QdBa70101jxZdae1zfeKbiQadc/Y2BV3sZJ1I0XTCMq2qTIb24G5bOJN24+Lftdf8FSrePTpPCnwhttLsEhsJNGfxRaaYLBbGyc/vbHRLZsvY28hyZbqRmv7sndLKqnyq8mhhOSo5UJ6drX/AF/4P4nVKqnG00f/2Q==";        public Thumbnail BuildThumbnail(long position, long duration, FrameSize frameSize)
        {

            // Position and duration both go through BuildPosition, so the same conversion applies
            // to each; BuildAttachment passes zero for both.
            var thumb = new Thumbnail()
            {
                position = BuildPosition(position),
                duration = BuildPosition(duration),
                frameSize = frameSize
            };

            return thumb;
        }

        public Attachment BuildAttachment()
        {
            // Returns a new instance on every call, so callers can set id, content and other
            // fields without affecting each other's examples.
            return new Attachment()
            {
                type = AttachmentType.Thumbnail,

                thumbnail = BuildThumbnail(0, 0, BuildFrameSize(16, 16)),

                // IxmeZo defined User-Data:
                userDataType = "IxmeZo",
                userData = new
                {
                    createdBy = "EH-RE 1.0"
                }.ObjectToJsonElement(),

                // Image type
                contentType = "image/jpeg",
            };
        }
    }
}
