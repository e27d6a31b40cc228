using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.RenderService.Services;
using CYLAREX.EDIUS.Hub.RenderService.Services.JobArranger;
using CYLAREX.PS.Components.PP;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Swashbuckle.AspNetCore.SwaggerGen;

using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace CYLAREX.EDIUS.Hub.RenderService.Tests
{
}
