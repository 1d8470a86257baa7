/*
 * A single boolean test that a condition's filter lists evaluate.
 */
namespace Acme.DataModel.Model.Filter
{
    public interface IFilter
    {
        bool Resolve();
    }
}
