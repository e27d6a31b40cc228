using System.Linq.Expressions;
using Atlas.Service.Utility.Expressions;
using Atlas.Service.Utility.Filters;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService.Filter
{
}
