/*
 * Ordered list of steps; a creator runs them front to back.
 */
using System.Collections.Generic;

namespace Fdk.ActionBase
{
    public class FdkProjectActions : List<IFdkProjectActionExecutor>
    {
    }
}
