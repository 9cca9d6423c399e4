using System;


namespace com.velvotec.utilities.java
{
    public class Debug
    {

        //-----------------------------------------

        public static void OutputTokenList(api.tokens.token.TokenList tl)
        {
            Console.WriteLine("**************************************");

            Console.WriteLine("**************************************");
            foreach (api.tokens.token.Token t in tl.getTokenArrayList())
            {
                // Empty tokens are skipped, except the list's zero token t0, which is always
                // printed.
                if (t.isEmpty() && t != tl.getZero().t0)
                {
                    continue;
                }
                Console.WriteLine("---------------------");


                Console.WriteLine(": " + t.getIndex() + " : " + t.getText() + " :");

                Console.WriteLine("---------------------");
                foreach (api.tokens.token.TokenDebugStack tds in t.dbg.stack)
                {

                }
            }
            Console.WriteLine("**************************************");
        }
        //-----------------------------------------                
        public static void outputDebugInfo(api.SQLFormatter niceSQL)
        {
            if (TokenDebug.isDebug() == false)
            {
                return;
            }
        }
        //-----------------------------------------                
        public static string OutputTokenListAsString(api.tokens.token.TokenList tl)
        {
            // Builds the text by repeated concatenation, so time grows with the square of the
            // token count.
            string v_ret = "";
            foreach (api.tokens.token.Token t in tl.getTokenArrayList())
            {
                v_ret = v_ret + "\n---------------------";
                
                v_ret = v_ret + "\n: " + t.getIndex() + " : " + t.getText() + " :";

                v_ret = v_ret + "\n---------------------\n";
                foreach (api.tokens.token.TokenDebugStack tds in t.dbg.stack)
                {

                }
            }


            return v_ret;
        }
        //-----------------------------------------
    }
}
