/*
 * Splits a formatted token stream into Line objects according to the linebreak count each token
 * carries. Position 0 holds a placeholder line created by the constructor. addToken opens new
 * lines after it and appends the token to the newest one, so while lines are being built
 * loopLineIndex and maxNbrOfLines both point at the last line. The same loopLineIndex later drives
 * iteration through resetLoopIndex, getNextLineInLoop and hasMoreLines, so all tokens must be
 * added before that loop starts.
 */
using System;
using System.Collections.Generic;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.tokens
{
    public class LineList
    {
        private readonly IList<Line> listOfLines;

        private short maxNbrOfLines;
        private short loopLineIndex;

        public LineList()
        {
            listOfLines = new List<Line>();
            listOfLines.Add(new Line(this));
        }

        public virtual short getMaxNbrOfLines()
        {
            return maxNbrOfLines;
        }

        public virtual Line getPreviousLine(Line line)
        {
            // The placeholder at position 0 has no predecessor: its lookup indexes -1, and the
            // list throws.
            return listOfLines[listOfLines.IndexOf(line) - 1];
        }

        public virtual Line getCurrentLine()
        {
            return getListOfLines()[loopLineIndex];
        }

        public virtual Line getLine(int i)
        {
            // Valid indexes run from 0, the placeholder, up to maxNbrOfLines inclusive.
            if (i < 0 || i > maxNbrOfLines)
            {
                throw new System.ArgumentException();
            }
            return getListOfLines()[i];
        }

        public virtual void resetLoopIndex()
        {
            setLoopLineIndex(0);
        }

        /// <returns> nextLine </returns>
        public virtual Line getNextLineInLoop()
        {
            // if maxNbrOfLines = 10, loopLineIndex will be incremented 10x times, but further call are ignored
            loopLineIndex++;
            // Past the last line the index keeps growing, but the last line is returned again;
            // hasMoreLines turns false once the index exceeds maxNbrOfLines.
            return loopLineIndex <= maxNbrOfLines ? getListOfLines()[loopLineIndex] : getListOfLines()[maxNbrOfLines];
        }

        public virtual bool hasMoreLines()
        {
            return loopLineIndex <= maxNbrOfLines;
        }

        public virtual bool isEmpty()
        {
            // The list counts as empty while it holds no line beyond the placeholder at index 0.
            return maxNbrOfLines < 1;
        }

        /// <summary>
        /// A further new Line is created if the </br>
        /// token is provided with a linebreak in formatting results
        /// 
        /// </summary>
        /// <param name="token">
        /// @return </param>
        public virtual void addToken(Token token)
        {
            if (token.isEmpty())
            {
                return;
            }
            int linebreaks = token.lbr.getNbrOfLinebreaksBeforeT();

            if (loopLineIndex == 0 && linebreaks == 0)
            {
                linebreaks = 1;
            }

            // Example: 2 linebreaks create two new lines; the first stays empty as a blank line,
            // and the token goes on the second.
            for (short i = 1; i <= linebreaks; i++)
            {
                loopLineIndex++;
                maxNbrOfLines = loopLineIndex;
                Line l = new Line(this);
                getListOfLines().Add(l);
                l.setIndex(loopLineIndex);
                int indentTotal = token.ind.getIndentTotal();
                // A negative indent is clamped to 0, and the line's length starts at that indent,
                // so Line.addToken only adds token widths.
                if (indentTotal < 0)
                {
                    indentTotal = 0;
                }
                l.setPrimaryIndentTotal(indentTotal);
                l.setLength(indentTotal);
                // This holds only while loopLineIndex points at the last line. If resetLoopIndex
                // ran after 3 lines were built, the next new line would get index 1 at position 4,
                // and this throws.
                if (l.getIndex() != getListOfLines().IndexOf(l))
                {
                    throw new System.NotSupportedException("Max List index error");
                }
            }

            Line line = getListOfLines()[loopLineIndex];
            line.addToken(token);
        }

        public virtual IList<Line> getListOfLines()
        {
            return listOfLines;
        }

        public virtual void setLoopLineIndex(short s)
        {
            loopLineIndex = s;
        }

    }

}
