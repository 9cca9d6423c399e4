using System.Collections.Generic;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.utilities.java
{
    /// <summary>
    /// Debug trace of one token: every setter that changes the token records the value in stack.
    /// Debugging is on from the start and stays off once setDebugOff has run.
    /// </summary>
    public class TokenDebug
    {
        private static bool debug = true;

        private static bool testing = false;

        /// <summary>
        /// QA mode: Token.logIllegalStateException throws instead of logging.
        /// </summary>
        public static bool qa = false;

        /// <summary>
        /// Shared empty stack: no call stack is captured, so recording a value stays cheap.
        /// </summary>
        private static readonly StackTraceElement[] noStack = new StackTraceElement[0];

        public IList<TokenDebugStack> stack = new List<TokenDebugStack>();

        public static bool isDebug()
        {
            return debug;
        }

        public static void setDebugOff()
        {
            debug = false;
        }

        public static bool isTesting()
        {
            return testing;
        }

        /// <summary>
        /// Records the value with the next number of the trace that all tokens share
        /// (Token.debugCnt), so the entries of several tokens can be put in order.
        /// </summary>
        public virtual void addStack(object o)
        {
            Token.debugCnt++;
            stack.Add(new TokenDebugStack(noStack, o, Token.debugCnt));
        }
    }
}
