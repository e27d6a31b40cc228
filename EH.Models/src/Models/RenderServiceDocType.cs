/*
 * Names four kinds of render service document, with Job = 0 through Config = 3.
 */
namespace CYLAREX.EDIUS.Hub.Models;

public enum RenderServiceDocType
{
    Job,
    ExportPreset,
    ProjectTemplate,
    Config
}
