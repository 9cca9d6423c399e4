/*
 * Stores how many line breaks go before and after one token, with setters that take nullable
 * counts so a null leaves the stored count unchanged.
 */
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token;

public class TokenLinebreak {
    internal TokenLinebreak(in Token t) {
        token = t;
    }

    private int nbrOfLinebreaksAfterT;
    private int nbrOfLinebreaksBeforeT;
    private Token token;

    public virtual int getNbrOfLinebreaksAfterT() {
        return nbrOfLinebreaksAfterT;
    }

    public virtual void setNbrOfLinebreaksAfterT(int? i) {
        if (i.HasValue) {
            if (TokenDebug.isDebug()) {
                token.dbg.addStack(i);
            }

            nbrOfLinebreaksAfterT = i.Value;
        }
    }

    public virtual int getNbrOfLinebreaksBeforeT() {
        return nbrOfLinebreaksBeforeT;
    }

    public virtual void setNbrOfLinebreaksBeforeT(int? i) {
        if (i.HasValue) {
            if (TokenDebug.isDebug()) {
                token.dbg.addStack(i);
            }

            nbrOfLinebreaksBeforeT = i.Value;
        }
    }

    /// <summary>
    /// Raises the before count to at least i and never lowers it: current 1 with i 3 gives 3,
    /// current 4 with i 3 stays 4. A negative current count is reset to 0 and i is ignored.
    /// </summary>
    public virtual void setNbrOfLinebreaksBeforeTMax(int i) {
        if (TokenDebug.isDebug()) {
            token.dbg.addStack(i.ToString() + "/" + nbrOfLinebreaksBeforeT.ToString());
        }

        if (nbrOfLinebreaksBeforeT >= 0) {
            setNbrOfLinebreaksBeforeT(System.Math.Max(i, nbrOfLinebreaksBeforeT));
        }
        else {
            setNbrOfLinebreaksBeforeT(0);
        }
    }

    public virtual void setReduceIndentLevelsAfterT(int? i) {
        if (i.HasValue) {
            if (TokenDebug.isDebug()) {
                token.dbg.addStack(i.ToString() ?? "");
            }

            setReduceIndentLevelsAfterT(i.Value);
        }
    }

    /// <summary>
    /// Either side may be null, which keeps that side's current count.
    /// </summary>
    public virtual void setNbrOfLinebreaks(int? before, int? after) {
        setNbrOfLinebreaksBeforeT(before);
        setNbrOfLinebreaksAfterT(after);
    }
}
