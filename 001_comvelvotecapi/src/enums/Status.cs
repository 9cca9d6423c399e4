namespace com.velvotec.api.enums
{
    /// <summary>
    /// Used for variable Sp, Frozen, DDL, tokennbr1stWord, keywords
    ///   IS_KEYWORD3 ...
    ///   boundary crossings
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// START and START_AND_END apply only to keywords; INSIDE, END and OUTSIDE track crossings
        /// of a region's boundaries.
        /// </summary>
        START,          // Use for Keywords only ...
        START_AND_END,  // (defined only as KeyWord)  Stmt closed by ; or Go

        INSIDE,         // itself (e.g. sql), if not START again or End

        END,
        OUTSIDE
    }
}
