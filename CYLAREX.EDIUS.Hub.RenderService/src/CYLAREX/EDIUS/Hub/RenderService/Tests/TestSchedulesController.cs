using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.JsonPatch;
using Xunit;
using Microsoft.AspNetCore.Http;
using HP.Render.Plan;
using HP.Render.Plan.Model;
using Microsoft.Extensions.Options;
using CYLAREX.EDIUS.Hub.RenderService.Controllers;
using System.Text.Json;


namespace CYLAREX.EDIUS.Hub.RenderService.Tests
{
}
