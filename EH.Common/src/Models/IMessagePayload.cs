/*
 * Payload contract whose default raw text is the object serialized as JSON.
 */
namespace CYLAREX.EDIUS.Hub.Models;

public interface IMessagePayload
{
    public string GetRawText()
    {
        return this.SerializeToJsonString();
    }
}
