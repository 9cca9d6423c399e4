/*
 * Has no state and only a parameterless constructor; TokenDebugStack stores arrays of it.
 */
namespace com.velvotec.api.tokens
{
    public class StackTraceElement
    {
        public StackTraceElement() {}

    }
}
