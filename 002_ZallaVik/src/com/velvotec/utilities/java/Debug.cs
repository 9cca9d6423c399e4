/*
 * Writes a token list to the console, or builds it into a string, showing each token's index and
 * text between separator lines for debugging.
 */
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
                // Skips empty tokens, except the zero token's t0, so output shows only tokens with
                // text plus that starting entry.
                if (t.isEmpty() && t != tl.getZero().t0)
                {
                    continue;
                }
                Console.WriteLine("---------------------");


                Console.WriteLine(": " + t.getIndex() + " : " + t.getText() + " :");

                Console.WriteLine("---------------------");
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
            string text = "";
            // Unlike OutputTokenList, every token is included here, empty ones too.
            foreach (api.tokens.token.Token t in tl.getTokenArrayList())
            {
                text = text + "\n---------------------";
                
                // Example: a token with index 3 and text SELECT adds "\n---------------------\n: 3
                // : SELECT :\n---------------------\n".
                text = text + "\n: " + t.getIndex() + " : " + t.getText() + " :";

                text = text + "\n---------------------\n";
            }


            return text;
        }
        //-----------------------------------------
    }
}
