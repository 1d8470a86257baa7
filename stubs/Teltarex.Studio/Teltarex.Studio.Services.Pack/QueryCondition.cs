// Stand-in for the IDE (Teltarex Studio host): one condition of a component query.
namespace Teltarex.Studio.Services.Pack
{
    public class QueryCondition
    {
        public QueryConditionType ConditionType { get; set; }

        public string Value { get; set; }
    }
}
