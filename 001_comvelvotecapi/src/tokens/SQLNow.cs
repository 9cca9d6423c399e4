/*
 * Holds the clause state of one SQL statement while tokens are processed: flags for structure,
 * FROM, GROUP BY, JOIN, JOIN ON, ORDER BY, select list and WHERE. Each flag is a plain field with
 * its own getter and setter, none of them changes another, and all start false.
 */
namespace com.velvotec.api.tokens
{
    public class SQLNow
    {

        public SQLNow()
        {
        }

        /// <summary>
        /// Has no initialiser, but as a bool field it still starts false like the others.
        /// </summary>
        private bool inStructure;
        private bool inFrom = false;
        private bool inGroupBy = false;
        private bool inJoin = false;
        private bool inJoinOn = false;
        private bool inOrderBy = false;
        private bool inSelectList = false;
        private bool inWhere = false;

        public virtual bool isInFrom()
        {
            return inFrom;
        }

        public virtual bool isInGroupBy()
        {
            return inGroupBy;
        }

        public virtual bool isInJoin()
        {
            return inJoin;
        }

        public virtual bool isInJoinOn()
        {
            return inJoinOn;
        }

        public virtual bool isInOrderBy()
        {
            return inOrderBy;
        }

        public virtual bool isInSelectList()
        {
            return inSelectList;
        }

        public virtual bool isInWhere()
        {
            return inWhere;
        }

        public virtual void setInFrom(bool b)
        {
            inFrom = b;
        }

        public virtual void setInGroupBy(bool b)
        {
            inGroupBy = b;
        }

        public virtual void setInJoin(bool b)
        {
            inJoin = b;
        }

        public virtual void setInJoinOn(bool b)
        {
            inJoinOn = b;
        }

        public virtual void setInOrderBy(bool b)
        {
            inOrderBy = b;
        }

        public virtual void setInSelectList(bool b)
        {
            inSelectList = b;
        }

        public virtual void setInWhere(bool b)
        {
            inWhere = b;
        }

        public virtual bool isInStructure()
        {
            return inStructure;
        }

        public virtual void setInStructure(bool b)
        {
            inStructure = b;
        }
    }

}
