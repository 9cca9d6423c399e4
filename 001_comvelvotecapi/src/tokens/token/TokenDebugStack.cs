/*
 * One debug record: a sequence number, the captured stack elements and the object that was logged.
 */
namespace com.velvotec.api.tokens.token
{
    using StackTraceElement = com.velvotec.api.tokens.StackTraceElement;


    public class TokenDebugStack
    {
        public int sequence;

        public StackTraceElement[] stackElement;

        public object @object;

        public TokenDebugStack(StackTraceElement[] se, object o, int i)
        {
            sequence = i;
            stackElement = se;
            @object = o;
        }
    }
}
