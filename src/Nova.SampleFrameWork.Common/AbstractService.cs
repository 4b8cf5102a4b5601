/*
 * Generic abstract base with no members, so it adds no state or behaviour to a derived type.
 */
namespace Nova.SampleFrameWork.Common
{
    public abstract class AbstractService<T>
    {
    }
}
