// Stand-in for the IDE (Teltarex Studio host): a query for pack components.
using System.Collections.Generic;

namespace Teltarex.Studio.Services.Pack
{
    public class ComponentQuery
    {
        public List<QueryCondition> Conditions { get; set; } = new List<QueryCondition>();
    }
}
