/*
 * Records the keyword classification of one token: every keyword match added for it, one primary
 * match chosen from them, a separate temporary match, a bracket flag and alignment data. The
 * addMatchedKeyword overloads that take a result or a group each build a MatchedKeyword and pass
 * it to the MatchedKeyword overload. That overload puts TEMP matches in the temporary slot, drops
 * combinations the token already reports, and otherwise appends to the list and picks the primary
 * again. The getKG, getKN, eq and isKeyword queries read only the primary match, while isAlso and
 * the list getters look at every stored match.
 */
using System.Collections.Generic;

using com.velvotec.api.enums;
using com.velvotec.api.parser.regex;
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token;

public class TokenKeyword {
    /// <summary>
    /// Both slots start as blank MatchedKeyword objects bound to the token, so the primary-match
    /// queries never meet null before the first keyword is added.
    /// </summary>
    public TokenKeyword(in Token t) {
        token = t;
        matchedKeyword = new MatchedKeyword(token);
        tempMatchedKeyword = new MatchedKeyword(token);
    }

    private readonly Token token;
    /// <summary>
    /// Every non-TEMP match in the order it was added; the primary is chosen from this list.
    /// </summary>
    private IList<MatchedKeyword> matchedKeywords = new List<MatchedKeyword>();
    private bool surroundedByBracket;
    private MatchedKeyword matchedKeyword;
    private MatchedKeyword tempMatchedKeyword;
    private Token alignToken;
    private int alignIncrement;

    /// <summary>
    /// The MatchResult itself is kept only while testing; otherwise only its group, name and
    /// actions are carried over.
    /// </summary>
    public virtual void addMatchedKeyword(MatchResult matchResult) {
        var mk = new MatchedKeyword(token);
        if (TokenDebug.isTesting()) {
            mk.setMatchResult(matchResult);
        }
        mk.setGroup(matchResult.getKeywordGroup());
        mk.setKName(matchResult.getKeywordName());
        mk.setMatchActions(matchResult.getMatchActions());
        addMatchedKeyword(mk);
    }

    public virtual void addMatchedKeyword(MatchedKeyword mk) {
        if (TokenDebug.isDebug()) {
            token.dbg.addStack("-2-addKW:" + mk.getGroup().ToString() + ":" + mk.getKName().ToString());
        }

        // A TEMP match replaces the previous temporary one and never enters the list, so it cannot
        // become primary or show up in isAlso or the list getters.
        if (mk.eq(KG.TEMP)) {
            if (TokenDebug.isDebug()) {
                token.dbg.addStack("-3-addtempKW:" + mk.getGroup().ToString() + ":" + mk.getKName().ToString());
            }

            tempMatchedKeyword = mk;
        }
        else if (token.isAlso(mk.getGroup(), mk.getKName())) {
            if (TokenDebug.isDebug()) {
                token.dbg.addStack(mk.getGroup().ToString() + ":" + mk.getKName().ToString() + " already exists.");
            }
        }
        else {
            if (TokenDebug.isDebug()) {
                token.dbg.addStack("-4-addmatchedKW:" + mk.getGroup().ToString() + ":" + mk.getKName().ToString());
            }

            matchedKeywords.Add(mk);

            // The primary is recomputed after every append, so a later match of a higher-priority
            // group can take over from an earlier one.
            identifyMatchedKeyword();
        }
    }

    /// <summary>
    /// Walks the KG values in ascending order of their underlying values and takes the first stored
    /// match of the lowest-valued group present; within one group the earliest added wins. Example:
    /// stored groups with values 7 then 3 make the value-3 match primary. If no stored group equals
    /// a defined KG value, the primary stays as it was.
    /// </summary>
    private void identifyMatchedKeyword() {
        var entries = (KG[])System.Enum.GetValues(typeof(KG));
        foreach (var kgKey in entries) {
            foreach (var matchedK in matchedKeywords) {
                if (matchedK.getGroup() == kgKey) {
                    matchedKeyword = matchedK;

                    if (TokenDebug.isDebug()) {
                        token.dbg.addStack("[KG]:[KN]:" + getAllKeywordGroups().ToString() + ":" +
                                           getAllKNames().ToString());
                        token.dbg.addStack(
                            "KG:KN    :" + matchedKeyword.getGroup().ToString() + ":" +
                            matchedKeyword.getKName().ToString());
                    }

                    return;
                }
            }
        }
    }

    public virtual void addMatchedKeyword(KG kwg) {
        addMatchedKeyword(kwg, KN.UNDEF);
    }

    /// <summary>
    /// Matches added by group and name carry no result and no actions.
    /// </summary>
    public virtual void addMatchedKeyword(KG kwg, KN kwn) {
        var mk = new MatchedKeyword(token);
        mk.setGroup(kwg);
        mk.setKName(kwn);
        mk.setMatchResult(null);
        mk.setMatchActions(null);
        addMatchedKeyword(mk);
    }

    public virtual MatchedKeyword addMatchedKeyword(KG kwg, KN kwn, MatchAction ma) {
        var mk = new MatchedKeyword(token);
        mk.setGroup(kwg);
        mk.setKName(kwn);
        mk.setMatchResult(null);
        mk.setMatchActions(ma);
        addMatchedKeyword(mk);
        return mk;
    }

    /// <summary>
    /// Rewrites only the first entry matching both old group and old name, clearing its actions and
    /// result, and makes it primary directly without the priority walk, so a lower-priority group
    /// can end up primary. No match changes nothing.
    /// </summary>
    public virtual void replace(KG kwgOld, KN knOld, KG kwgNew, KN knNew) {
        foreach (var matchedK in matchedKeywords) {
            if (matchedK.getGroup() == kwgOld && matchedK.getKName() == knOld) {
                matchedK.setGroup(kwgNew);
                matchedK.setKName(knNew);
                matchedK.setMatchActions(null);
                matchedK.setMatchResult(null);
                matchedKeyword = matchedK;

                if (TokenDebug.isDebug()) {
                    token.dbg.addStack(
                        "[KG]:[KN]:" + getAllKeywordGroups().ToString() + ":" + getAllKNames().ToString());
                    token.dbg.addStack(
                        "KG:KN    :" + matchedKeyword.getGroup().ToString() + ":" +
                        matchedKeyword.getKName().ToString());
                }

                return;
            }
        }
    }

    /// <summary>
    /// The align token and increment are set even when the keyword went to the temporary slot or
    /// was dropped as already present.
    /// </summary>
    public virtual void addAlignedKeyword(KG kwg, KN kwn, Token alignToken, int alignIncrement) {
        addMatchedKeyword(kwg, kwn);
        setAlignToken(alignToken);
        setAlignIncrement(alignIncrement);
    }

    /// <summary>
    /// Before any keyword is added, these read the blank match made in the constructor.
    /// </summary>
    public virtual KG getKG() {
        return matchedKeyword.getGroup();
    }

    public virtual KN getKN() {
        return matchedKeyword.getKName();
    }

    public virtual IList<KG> getAllKeywordGroups() {
        IList<KG> listKG = new List<KG>();
        foreach (var mk in matchedKeywords) {
            listKG.Add(mk.getGroup());
        }

        return listKG;
    }

    public virtual IList<KN> getAllKNames() {
        IList<KN> listKN = new List<KN>();
        foreach (var mk in matchedKeywords) {
            listKN.Add(mk.getKName());
        }

        return listKN;
    }

    public virtual void addMatchedKeyword(KG kwg, KN kwn, int? lbBefore, int? lbAfter, int? indentBefore,
        int? indentAfter, params Action[] values) {
        var mk = new MatchedKeyword(token);
        mk.setGroup(kwg);
        mk.setKName(kwn);
        mk.setMatchActions(lbBefore, lbAfter, indentBefore, indentAfter, values);
        addMatchedKeyword(mk);
    }

    /// <summary>
    /// A token counts as a keyword when its primary match has a group or name other than NONE;
    /// failing that, when its role marks it as a non-first member of a token group and not a name.
    /// </summary>
    protected internal virtual bool isKeyword() {
        if (matchedKeyword.getGroup() != KG.NONE || !(matchedKeyword.getKName() == KN.NONE)) {
            return true;
        }

        if (token.roleToken.isInTokenGroupNotFirst() && !token.roleToken.isName()) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Searches only the stored list, so TEMP matches are never found; returns the first match of
    /// the group in insertion order, or null.
    /// </summary>
    public virtual MatchAction getKeywordMatchActions(KG kwg) {
        foreach (var mk in matchedKeywords) {
            if (mk.getGroup() == kwg) {
                return mk.getMatchActions();
            }
        }

        return null;
    }

    public virtual MatchAction getKeywordMatchActions() {
        return matchedKeyword.getMatchActions();
    }

    public virtual MatchResult getKeywordMatchResult() {
        return matchedKeyword.getMatchResult();
    }

    /// <summary>
    /// Returns the live list, so entries added through it skip the duplicate check and do not
    /// reselect the primary.
    /// </summary>
    public virtual IList<MatchedKeyword> getMatchedKeywords() {
        return matchedKeywords;
    }

    /// <summary>
    /// Entries can be null: matches added by group and name have no result, and matcher results are
    /// kept only while testing.
    /// </summary>
    public virtual IList<MatchResult> getMatchedResults() {
        IList<MatchResult> results = new List<MatchResult>();
        foreach (var mk in matchedKeywords) {
            results.Add(mk.getMatchResult());
        }

        return results;
    }

    /// <summary>
    /// are given names (and synonyms) and names for KG also pointing at a certain names.
    /// </summary>
    protected internal virtual bool eq(KN value) {
        return matchedKeyword.eq(value);
    }

    /// <summary>
    /// A single KN argument binds to eq(KN) above, which has no NONE guard; this form runs for two
    /// or more values or an array, and answers false whenever the primary's name is NONE.
    /// </summary>
    protected internal virtual bool eq(params KN[] values) {
        if (matchedKeyword.eq(KN.NONE)) {
            return false;
        }

        foreach (var kn in values) {
            if (matchedKeyword.eq(kn)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The guard tests the primary's name against KN.NONE, not its group, so a primary with a NONE
    /// name answers false here for any groups.
    /// </summary>
    protected internal virtual bool eq(params KG[] values) {
        if (matchedKeyword.eq(KN.NONE)) {
            return false;
        }

        foreach (var kg in values) {
            if (matchedKeyword.eq(kg)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// are given names (and synonyms) and names for KG also pointing at a certain names.
    /// </summary>
    protected internal virtual bool eq(KG value) {
        return matchedKeyword.eq(value);
    }

    /// <summary>
    /// Unlike eq, checks every stored match rather than only the primary, but only once the
    /// primary's group is not NONE.
    /// </summary>
    protected internal virtual bool isAlso(params KG[] values) {
        if (matchedKeyword.eq(KG.NONE)) {
            return false;
        }

        foreach (var kg in values) {
            foreach (var mk in matchedKeywords) {
                if (mk.eq(kg)) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// One stored match must carry both the group and the name; a group from one entry and a name
    /// from another do not count.
    /// </summary>
    protected internal virtual bool isAlso(KG kg, KN kn) {
        if (matchedKeyword.eq(KG.NONE)) {
            return false;
        }

        foreach (var mk in matchedKeywords) {
            if (mk.eq(kg) && mk.eq(kn)) {
                return true;
            }
        }

        return false;
    }

    protected internal virtual bool isAlso(params KN[] values) {
        if (matchedKeyword.eq(KN.NONE)) {
            return false;
        }

        foreach (var kn in values) {
            foreach (var mk in matchedKeywords) {
                if (mk.eq(kn)) {
                    return true;
                }
            }
        }

        return false;
    }

    public virtual bool isSurroundedByBracket() {
        return surroundedByBracket;
    }

    public virtual void setSurroundedByBracket(bool b) {
        if (TokenDebug.isDebug()) {
            token.dbg.addStack(b);
        }

        surroundedByBracket = b;
    }

    public virtual Token getAlignToken() {
        return alignToken;
    }

    public virtual void setAlignIncrement(int i) {
        if (TokenDebug.isDebug()) {
            token.dbg.addStack(i);
        }

        alignIncrement = i;
    }

    public virtual int getAlignIncrement() {
        return alignIncrement;
    }

    public virtual void setAlignToken(Token t) {
        if (TokenDebug.isDebug()) {
            token.dbg.addStack(t.getText() + " ix: " + t.getIndex().ToString());
        }

        alignToken = t;
    }

    public virtual bool isAlignToken() {
        return alignToken != null;
    }

    /// <summary>
    /// True when an align token is set and it is another token; isFirstAlignToken covers the owner
    /// aligning to itself, and with no align token both are false.
    /// </summary>
    public virtual bool isNotFirstAlignToken() {
        return alignToken != null && !(alignToken == token);
    }

    public virtual bool isFirstAlignToken() {
        return alignToken == token && token != null;
    }

    public virtual MatchedKeyword getTempMatchedKeyword() {
        return tempMatchedKeyword;
    }

    public virtual MatchedKeyword getMatchedKeyword() {
        return matchedKeyword;
    }
}
