/*
 * Holds the filter fields for repository queries (user, configuration type, class id and
 * environment), and Config is a factory that sets all four at once.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    public class QueryExpression
    {
        public string user { get; set; }
        public ConfigurationType? configurationType { get; set; }
        public string classId { get; set; }
        /// <summary>
        /// Named environment, the same JSON name that DocOperation gives its workspace property.
        /// </summary>
        public string environment { get; set; }

        public static QueryExpression Config(string user, ConfigurationType? configurationType, string classId, string environment)
        {
            return new QueryExpression()
            {
                user              = user,
                configurationType = configurationType,
                classId           = classId,
                environment       = environment,
            };
        }
    }
}
