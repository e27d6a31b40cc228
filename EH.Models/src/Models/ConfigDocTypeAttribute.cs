/*
 * Tags a class, at most once, with its configuration document type.
 */
namespace CYLAREX.EDIUS.Hub.Models;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class ConfigDocTypeAttribute(ConfigDocType type) : Attribute
{
    public ConfigDocType DocType => type;
}
