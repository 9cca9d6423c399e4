namespace com.velvotec.api.enums
{
    /// <summary>
    /// Used by blackDocument import, with filter of input file on blanks
    /// </summary>
    public enum ConcatMode
    {
        /// <summary>
        /// The two values marked as not used are still kept, so the positions of the values after
        /// them do not shift.
        /// </summary>
        FIX_TOKENNBR_WITHOUT_BLANKS,   // Works  with several tokens       No   blanks found with token (<or?>)
        FIX_TOKENNBR_WITH_ONE_BLANK,   // RadioButton, NOT used anymore    One  blank found with several tokens
        FIX_TOKENNBR_WITH_THEIRBLANKS,  // RadioButton, NOT used anymore    Any  blanks found with several tokens

        //WORKS! But must be fixed in blackDocuemnt after all we know, tokenLists
        ALL_ADJACENT_TOKENS, //Works even with several tokens         Any  blanks found
    }
}
