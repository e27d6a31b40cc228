/*
 * Maps the project REST endpoints under edius-hub/asset/v1/projects, each behind Bearer
 * authentication, and hands every request to the injected IProjectService. Each action turns route
 * and query values into an options object or a QueryProjectsExpressionSet, awaits the service, and
 * wraps the result in a status code. Writes use UpdateDocumentOptions and reads use
 * GetDocumentOptions. Only ExistProject returns an error status itself. The 400, 404 and 409
 * responses declared on the other actions depend on what the service returns or throws. Apart from
 * its two injected fields, the controller keeps no state between requests.
 */
namespace CYLAREX.EDIUS.Hub.AssetStore;

[ApiController]
[Route("edius-hub/asset/v1/projects")]
[Produces("application/json")]
[Consumes("application/json")]
[Authorize(AuthenticationSchemes = "Bearer")]
public class ProjectController : ControllerBase
{
    private readonly ILogger<ProjectController> logger;
    /// <summary>
    /// Performs all project storage work; every action below delegates to it.
    /// </summary>
    private IProjectService projSvc;

    public ProjectController(
        ILogger<ProjectController> logger, IProjectService projSvc
    )
    {
        this.logger = logger;
        this.projSvc = projSvc;
    }

    /// <summary>
    /// The body may arrive gzip-compressed via FromBodyGzip. The 201 Location URL is built from
    /// project.id on the request object, read after the service call returns, while the response
    /// body is the object the service returned.
    /// </summary>
    [HttpPost("")]
    [SwaggerOperation(OperationId = nameof(CreateProject))]
    [ProducesResponseType(typeof(Project), StatusCodes.Status201Created)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [SwaggerOperationFilter(typeof(CreateProjectOperationFilter))]
    public async Task<IActionResult> CreateProject(
        [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")]
        DateTime? modified,
        [FromQuery, SwaggerParameter("Whether to preserve 'modified' property specified within each model as is.")]
        bool? preserveModified,
        [FromBodyGzip] Project project,
        CancellationToken cancellation)
    {
        // Bundles the optional 'modified' override, the preserve flag and the request's
        // cancellation token so the service can apply them to the stored model.
        var options = new UpdateDocumentOptions(modified, preserveModified, cancellation);
        var created = await projSvc.CreateProject(project, options).ConfigureAwait(false);
        return Created(this.GetCreatedUrl(project.id), created);
    }

    /// <summary>
    /// HEAD returns only a status with no body: 200 when the service reports the id exists, 404
    /// when it reports false.
    /// </summary>
    [HttpHead("{projectId}")]
    [SwaggerOperation(OperationId = nameof(ExistProject))]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    public async Task<IActionResult> ExistProject([FromRoute, Required] string projectId)
    {
        var result = await projSvc.ExistProject(projectId).ConfigureAwait(false);
        if (!result)
        {
            return NotFound();
        }
        return Ok();
    }

    /// <summary>
    /// Returns 200 with whatever the service yields; a missing project is not checked here. A null
    /// retrieveMetadataName is passed on unchanged to GetDocumentOptions.
    /// </summary>
    [HttpGet("{projectId}")]
    [SwaggerOperation(OperationId = nameof(GetProject))]
    [ProducesResponseType(typeof(Project), StatusCodes.Status200OK)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    public async Task<IActionResult> GetProject(
        [FromRoute, Required] string projectId,
        [FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")]
        bool? retrieveMetadataName)
    {
        var options = new GetDocumentOptions(getMetadataName: retrieveMetadataName);
        var project = await projSvc.GetProject(projectId, options).ConfigureAwait(false);
        return Ok(project);
    }

    /// <summary>
    /// The route id is authoritative. The body's id is either filled from the route or must equal
    /// it before the service is called.
    /// </summary>
    [HttpPut("{projectId}")]
    [SwaggerOperation(OperationId = nameof(UpdateProject))]
    [ProducesResponseType(typeof(Project), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status409Conflict)]
    public async Task<IActionResult> UpdateProject(
        [FromRoute, Required] string projectId,
        [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")]
        DateTime? modified,
        [FromQuery, SwaggerParameter("Whether to preserve 'modified' property specified within each model as is.")]
        bool? preserveModified,
        [FromBodyGzip] Project project,
        CancellationToken cancellation)
    {
        // Lets clients omit id in the body. The route value is copied in, so the comparison below
        // passes; for example, route "p1" with an empty body id becomes "p1".
        if (string.IsNullOrEmpty(project.id))
        {
            project.id = projectId;
        }
        // Stops one project's body being written under another project's route. For example, route
        // "p1" with body id "p2" throws InvalidArg before any service call.
        if (projectId != project.id)
        {
            throw new EHubException(EHubError.InvalidArg, $"Project id '{project.id}' is not matched.");
        }
        var options = new UpdateDocumentOptions(modified, preserveModified, cancellation);
        var updated = await projSvc.UpdateProject(project, options).ConfigureAwait(false);
        return Ok(updated);
    }

    /// <summary>
    /// Replies 204 with no body after the service completes. No cancellation token is passed to the
    /// delete.
    /// </summary>
    [HttpDelete("{projectId}")]
    [SwaggerOperation(OperationId = nameof(DeleteProject))]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status409Conflict)]
    public async Task<IActionResult> DeleteProject([FromRoute, Required] string projectId)
    {
        await projSvc.DeleteProject(projectId).ConfigureAwait(false);
        return NoContent();
    }

    /// <summary>
    /// The Swagger OperationId is "GetProjects", not the method name. Every filter is optional
    /// query text converted by ToQueryOpeValue, and the typed overloads are used for enum-valued
    /// filters. startAt and maxResults go to the service unchanged for paging.
    /// </summary>
    [HttpGet("")]
    [SwaggerOperation(OperationId = "GetProjects")]
    [ProducesResponseType(typeof(IEnumerable<Project>), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> FindProjects(
        [FromQuery] string assetType,
        [FromQuery] string associationUri,
        [FromQuery] string associationType,
        [FromQuery] string relationUri,
        [FromQuery] string relationType,
        [FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")]
        bool? retrieveMetadataName,
        [FromQuery] int? startAt,
        [FromQuery] int? maxResults,
        CancellationToken cancellation)
    {
        // CountProjects builds the same five filters the same way; keep the two in step so a count
        // matches the listing it describes. relationUri alone first passes through CorrectNull
        // with the current HttpContext and its parameter name.
        var expression = new QueryProjectsExpressionSet
        {
            AssetType = assetType.ToQueryOpeValue<AssetType>(),
            AssociationUri = associationUri.ToQueryOpeValue(),
            AssociationType = associationType.ToQueryOpeValue<AssociationType>(),
            RelationUri = relationUri.CorrectNull(HttpContext, nameof(relationUri)).ToQueryOpeValue(),
            RelationType = relationType.ToQueryOpeValue<RelationType>(),
        };
        // The first positional argument is left null. The metadata-name flag and cancellation
        // token fill the next two positions.
        var options = new GetDocumentOptions(null, retrieveMetadataName, cancellation);
        var projects = await projSvc.QueryProjects(expression, startAt, maxResults, options).ConfigureAwait(false);
        return Ok(projects);
    }

    /// <summary>
    /// The literal "_count" segment outranks the "{projectId}" template in ASP.NET Core routing, so
    /// GET _count is not read as a project id. This action takes no paging values or cancellation
    /// token and returns the service's CountResult.
    /// </summary>
    [HttpGet("_count")]
    [SwaggerOperation(OperationId = nameof(CountProjects))]
    [ProducesResponseType(typeof(CountResult), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> CountProjects(
        [FromQuery] string assetType,
        [FromQuery] string associationUri,
        [FromQuery] string associationType,
        [FromQuery] string relationUri,
        [FromQuery] string relationType)
    {
        var expression = new QueryProjectsExpressionSet
        {
            AssetType = assetType.ToQueryOpeValue<AssetType>(),
            AssociationUri = associationUri.ToQueryOpeValue(),
            AssociationType = associationType.ToQueryOpeValue<AssociationType>(),
            RelationUri = relationUri.CorrectNull(HttpContext, nameof(relationUri)).ToQueryOpeValue(),
            RelationType = relationType.ToQueryOpeValue<RelationType>(),
        };
        var result = await projSvc.CountProjects(expression).ConfigureAwait(false);
        return Ok(result);
    }

    /// <summary>
    /// Applies an element-array patch to one project and returns the service's
    /// ProjectElementArrayPatchResult with 200. The same update options as create and update are
    /// passed along.
    /// </summary>
    [HttpPatch("{projectId}/elements")]
    [SwaggerOperation(OperationId = nameof(PatchProjectElements), Summary = "")]
    [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(ProjectElementArrayPatchResult))]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status409Conflict)]
    public async Task<IActionResult> PatchProjectElements(
        [FromRoute] string projectId,
        [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")]
        DateTime? modified,
        [FromQuery, SwaggerParameter("Whether to preserve 'modified' property specified within each model as is.")]
        bool? preserveModified,
        [FromBodyGzip] ProjectElementArrayPatchRequest patchReq,
        CancellationToken cancellation)
    {
        var options = new UpdateDocumentOptions(modified, preserveModified, cancellation);
        var result = await projSvc.PatchProjectElements(projectId, patchReq, options).ConfigureAwait(false);
        return Ok(result);
    }

    /// <summary>
    /// Unlike create, update and patch, the body is read with plain FromBody, so no gzip handling
    /// applies. No options or cancellation token are passed, and success is 204.
    /// </summary>
    [HttpPut("{projectId}/clips/_move")]
    [SwaggerOperation(OperationId = nameof(MoveClips), Summary = "")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status409Conflict)]
    public async Task<IActionResult> MoveClips([FromRoute] string projectId, [FromBody] MoveClipRequest moveReq)
    {
        await projSvc.MoveClips(projectId, moveReq).ConfigureAwait(false);
        return NoContent();
    }

    /// <summary>
    /// Listed only in the v1internal Swagger group. The request's cancellation token goes straight
    /// to the service, and its CheckProjectUpdateResult is returned with 200.
    /// </summary>
    [HttpPost("{projectId}/_check-update")]
    [SwaggerOperation(OperationId = nameof(CheckProjectUpdate), Summary = "")]
    [ApiExplorerSettings(GroupName = "v1internal")]
    [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(CheckProjectUpdateResult))]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [SwaggerOperationFilter(typeof(CheckProjectUpdateOperationFilter))]
    public async Task<IActionResult> CheckProjectUpdate([FromRoute] string projectId,
        [FromBody] CheckProjectUpdateRequest request, CancellationToken cancellation)
    {
        var result = await projSvc.CheckProjectUpdate(projectId, request, cancellation);
        return Ok(result);
    }
}
