/*
 * Checks the exact text that SQLFormatter writes. Each case pairs input SQL with its expected
 * layout, and Format runs it through a fresh OptionsApi and SQLFormatter after loading any options
 * given as name and value pairs. The case tables feed xUnit theories by key, so a new entry
 * becomes a new test. The other tests check properties rather than whole layouts: that formatting
 * changes only blanks, breaks and case, that GO lines survive, and how single options such as
 * one-line output, no formatting, comment wrapping and the database dialect change the result.
 */
using System.Text.RegularExpressions;
using com.velvotec.api;
using com.velvotec.api.options;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The layout of each kind of statement through SQLFormatter with the default profile, and the
    /// options that switch the whole layout.
    /// </summary>
    public class FormatterTests
    {
        /// <summary>
        /// Each layout is compared character for character under the default profile, so the
        /// four-blank indents and the blanks in forms such as "MAX (c)" and "COUNT ( *)" count.
        /// These verbatim strings take their line ends from this file, so its lines must end in \n
        /// alone to match the \r-free output.
        /// </summary>
        private static readonly Dictionary<string, (string Sql, string Layout)> Cases = new()
        {
            ["SelectWithJoinSubSelectAndGroupBy"] = (@"select a, b, max(c) from t1 inner join t2 on t1.id = t2.id where a = 1 and b in (select x from y) group by a, b order by a;",
@"SELECT
    a,
    b,
    MAX (c)
FROM
    t1
INNER JOIN t2 ON t1.id = t2.id
WHERE
    a = 1
    AND b IN (
        SELECT
            x
        FROM
            y
    )
GROUP BY
    a,
    b
ORDER BY
    a;"),
            ["InsertUpdateDelete"] = (@"insert into t (a, b) values (1, 'x');
update t set a = 2, b = 'y' where c = 3;
delete from t where a = 1;",
@"INSERT INTO t (a, b)
VALUES (1, 'x');
UPDATE
    t
SET
    a = 2,
    b = 'y'
WHERE
    c = 3;
DELETE
FROM
    t
WHERE
    a = 1;"),
            ["Merge"] = (@"merge into tgt t using src s on t.id = s.id when matched then update set t.v = s.v when not matched then insert (id, v) values (s.id, s.v);",
@"MERGE
INTO
    tgt t
USING
    src s
ON  t.id = s.id
WHEN MATCHED THEN
UPDATE
SET
    t.v = s.v
WHEN NOT MATCHED THEN
INSERT (id, v)
VALUES (s.id, s.v);"),
            ["CteAndUnion"] = (@"with x as (select a from t) select a from x union select b from u;",
@"WITH x AS (
        SELECT
            a
        FROM
            t
    )
SELECT
    a
FROM
    x
UNION
SELECT
    b
FROM
    u;"),
            ["CaseExpression"] = (@"select case when a = 1 then 'one' when a = 2 then 'two' else 'many' end as n from t;",
@"SELECT
    CASE
        WHEN a = 1 THEN 'one'
        WHEN a = 2 THEN 'two'
        ELSE 'many'
    END AS n
FROM
    t;"),
            ["CreateTableViewIndex"] = (@"create table dbo.emp (id int not null primary key, name varchar(100), dept_id int constraint fk_d references dept(id));
create view v_emp as select id, name from dbo.emp;
create index ix_emp on dbo.emp (name);",
@"CREATE TABLE dbo.emp (
    id INT NOT NULL PRIMARY KEY,
    name VARCHAR (100),
    dept_id INT CONSTRAINT fk_d REFERENCES dept (id)
);
CREATE VIEW v_emp
AS
SELECT
    id,
    name
FROM
    dbo.emp;
CREATE INDEX ix_emp ON dbo.emp (
    name
);"),
            ["TsqlProcedure"] = (@"create procedure dbo.usp_test @id int, @name varchar(50) = null
as
begin
  declare @cnt int = 0, @x int;
  -- count rows
  if exists (select 1 from t where id = @id)
  begin
    select @cnt = count(*) from t where id = @id;
    update t set name = @name where id = @id;
  end
  else
  begin
    insert into t (id, name) values (@id, @name);
  end
  while @cnt < 10
  begin
    set @cnt = @cnt + 1;
  end
  return @cnt;
end",
@"CREATE PROCEDURE dbo.usp_test
    @id INT,
    @name VARCHAR (50) = NULL
AS
BEGIN
    DECLARE @cnt INT = 0,
        @x INT;
    -- count rows
    IF EXISTS (
        SELECT
            1
        FROM
            t
        WHERE
            id = @id
    )
    BEGIN
        SELECT
            @cnt = COUNT ( *)
        FROM
            t
        WHERE
            id = @id;
        UPDATE
            t
        SET
            name = @name
        WHERE
            id = @id;
    END
    ELSE
    BEGIN
        INSERT INTO t (id, name)
        VALUES (@id, @name);
    END
    WHILE @cnt < 10
    BEGIN
        SET @cnt = @cnt + 1;
    END
    RETURN @cnt;
END"),
            ["CommentsStringsAndQuotedNames"] = (@"select 'it''s', [My Col], ""Q"" -- keep me
from t /* and me */ where a = 'x y';",
@"SELECT
    'it''s',
    [My Col],
    ""Q"" -- keep me
FROM
    t /* and me */
WHERE
    a = 'x y';"),
            ["ProcedureWithComments"] = (@"create procedure dbo.p_comments @id int
as
begin
  -- first: count
  select @id = count(*) from t;
  /* then update
     the rows */
  update t set a = 1 where id = @id; -- trailing
  -- last
end",
@"CREATE PROCEDURE dbo.p_comments
    @id INT
AS
BEGIN
    -- first: count
    SELECT
        @id = COUNT ( *)
    FROM
        t;
     /* then update
         the rows */
    UPDATE
        t
    SET
        a = 1
    WHERE
        id = @id; -- trailing
    -- last
END"),
            ["WhereExistsSubSelectThenAnd"] = (@"select a from t where exists (select 1 from u) and b = 2;",
@"SELECT
    a
FROM
    t
WHERE EXISTS
    (
        SELECT
            1
        FROM
            u
    )
    AND b = 2;"),
            ["DoubleBracketLosesItsOuterPairButARowValueKeepsIt"] = (@"select a from t where ((a = 1)) and (b = 2) and (a, b) in ((1, 2));",
@"SELECT
    a
FROM
    t
WHERE
    (a = 1)
    AND (b = 2)
    AND (a, b) IN ( (1, 2));"),
            ["TsqlCursorAndOneStatementBodies"] = (@"create procedure dbo.p_walk @max int
as
begin
  declare @a int;
  declare c1 cursor for select id from dbo.t where x = 1;
  open c1;
  fetch next from c1 into @a;
  while @@fetch_status = 0
    fetch next from c1 into @a;
  close c1;
  deallocate c1;
  if @a > @max
    print 'big';
  else
    print 'small';
end
GO",
@"CREATE PROCEDURE dbo.p_walk
    @max INT
AS
BEGIN
    DECLARE @a INT;
    DECLARE c1 CURSOR FOR
    SELECT
        id
    FROM
        dbo.t
    WHERE
        x = 1;
    OPEN c1;
    FETCH NEXT
    FROM
        c1
    INTO
        @a;
    WHILE @@fetch_status = 0
        FETCH NEXT
        FROM
            c1
        INTO
            @a;
    CLOSE c1;
    DEALLOCATE c1;
    IF @a > @max
        PRINT 'big';
    ELSE
        PRINT 'small';
END
GO"),
            ["TsqlElseIfChainAndIfExistsBody"] = (@"if @a = 1
  print 1;
else if @a = 2
  print 2;
else
  print 3;
if exists (select 1 from t)
  insert into t (a) select 1;
print 4;",
@"IF @a = 1
    PRINT 1;
ELSE
IF @a = 2
    PRINT 2;
ELSE
    PRINT 3;
IF EXISTS (
        SELECT
            1
        FROM
            t
    )
    INSERT INTO t (a)
    SELECT
        1;
PRINT 4;"),
            ["TsqlOneStatementBodiesWithoutSemicolons"] = (@"create procedure dbo.p_tran @id int, @total int output
as
begin
  begin try
    begin tran
    update dbo.t set a = 1 where id = @id
    if @@error <> 0 rollback tran else commit tran
    if @id is null set @id = (select max(id) from dbo.t)
    if @id > 0 return (select count(*) from dbo.t)
    if @id > 1 drop table #x else truncate table #y
    if @id > 2
      if @id > 3 print 'x'
      else print 'y'
    print 'after'
  end try
  begin catch
    if @@trancount > 0 rollback tran
    select error_message() as msg
  end catch
end
go",
@"CREATE PROCEDURE dbo.p_tran
    @id INT,
    @total INT OUTPUT
AS
BEGIN
    BEGIN TRY
        BEGIN TRAN
        UPDATE
            dbo.t
        SET
            a = 1
        WHERE
            id = @id
        IF @@error <> 0
            ROLLBACK TRAN
        ELSE
            COMMIT TRAN
        IF @id IS NULL
            SET @id = (
                SELECT
                    MAX (id)
                FROM
                    dbo.t
            )
        IF @id > 0
            RETURN (
                SELECT
                    COUNT ( *)
                FROM
                    dbo.t
            )
        IF @id > 1
            DROP TABLE #x
        ELSE
            TRUNCATE TABLE #y
        IF @id > 2
            IF @id > 3
                PRINT 'x'
            ELSE
                PRINT 'y'
        PRINT 'after'
    END TRY
    BEGIN CATCH
        IF @@trancount > 0
            ROLLBACK TRAN
        SELECT
            error_message () AS msg
    END CATCH
END
go"),
            ["TsqlNestedIfWithBeginBodies"] = (@"if @a > 1
  if @b > 1 begin print 1 end
  else begin print 2 end
print 3",
@"IF @a > 1
    IF @b > 1
    BEGIN
        PRINT 1
    END
    ELSE
    BEGIN
        PRINT 2
    END
PRINT 3"),
            ["ElseOfACaseStaysInTheDdl"] = (@"alter table t1 add c2 as case when id > 1 then 1 else 0 end, c3 int",
@"ALTER TABLE t1
    ADD c2 AS CASE WHEN id > 1 THEN 1 ELSE 0 END,
    c3 INT"),
        };

        // Procedure code of the other dialects, with the options each case names.
        private static readonly Dictionary<string, (string[] Options, string Sql, string Layout)> DialectCases = new()
        {
            ["OracleFunction"] = (new[] { "DATABASE", "ORACLE" }, @"create or replace function f_tax (p_amount in number) return number is
  v_rate number := 0.2;
  v_min number := 10;
begin
  if p_amount > 100 then
    return p_amount * v_rate;
  elsif p_amount > 50 then
    return v_min;
  end if;
  return 0;
exception
  when others then
    return null;
end f_tax;
/",
@"CREATE OR REPLACE FUNCTION f_tax (p_amount IN NUMBER)
RETURN NUMBER
IS
    v_rate NUMBER := 0.2;
    v_min NUMBER := 10;
BEGIN
    IF p_amount > 100 THEN
        RETURN p_amount * v_rate;
    ELSIF p_amount > 50 THEN
        RETURN v_min;
    END IF;
    RETURN 0;
EXCEPTION
    WHEN others THEN
        RETURN NULL;
END f_tax;
/"),
            ["OracleDeclarationsAligned"] = (new[] { "DATABASE", "ORACLE", "ALI_DECLARATION", "true" }, @"create or replace procedure p_calc (p_a in number, p_longer_name out varchar2) as
  a number;
  bbbbbb varchar2(10);
  e_none exception;
begin
  a := 1;
end;
/",
@"CREATE OR REPLACE PROCEDURE p_calc (
        p_a IN NUMBER,
        p_longer_name OUT VARCHAR2
    )
AS
    a      NUMBER;
    bbbbbb VARCHAR2 (10);
    e_none EXCEPTION;
BEGIN
    a := 1;
END;
/"),
            ["OracleTriggerAndPackageBody"] = (new[] { "DATABASE", "ORACLE" }, @"create or replace trigger trg_emp before insert on emp for each row
begin
  :new.created := sysdate;
end;
/
create or replace package body pkg_emp is
  procedure p_hire (p_id in number) is
  begin
    insert into emp (id) values (p_id);
  end p_hire;
end pkg_emp;
/",
@"CREATE OR REPLACE TRIGGER trg_emp
    BEFORE INSERT ON emp FOR EACH ROW
BEGIN
    :new.created := SYSDATE;
END;
/
CREATE OR REPLACE PACKAGE BODY pkg_emp
IS
    PROCEDURE p_hire (p_id IN NUMBER)
    IS
    BEGIN
        INSERT INTO emp (id)
        VALUES (p_id);
    END p_hire;
END pkg_emp;
/"),
            ["MySqlBeginAfterParameters"] = (new[] { "DATABASE", "MYSQL" }, @"create procedure p_cnt(in p_dept int, out p_total int)
begin
  declare v_n int default 0;
  if v_n > 10 then
    set p_total = v_n;
  elseif v_n > 0 then
    set p_total = 1;
  end if;
end",
@"CREATE PROCEDURE p_cnt (
        IN p_dept INT,
        OUT p_total INT
    )
BEGIN
    DECLARE v_n INT DEFAULT 0;
    IF v_n > 10 THEN
        SET p_total = v_n;
    ELSEIF v_n > 0 THEN
        SET p_total = 1;
    END IF;
END"),
            ["OracleKeywordCaseOfOutAndFor"] = (new[] { "DATABASE", "ORACLE" }, @"create or replace procedure p_bonus (p_id in number, p_total out number) is
begin
  for r in (select amt from t where id = p_id) loop
    p_total := p_total + r.amt;
  end loop;
end;
/",
@"CREATE OR REPLACE PROCEDURE p_bonus (
        p_id IN NUMBER,
        p_total OUT NUMBER
    )
IS
BEGIN
    FOR r IN (
        SELECT
            amt
        FROM
            t
        WHERE
            id = p_id
    ) LOOP
        p_total := p_total + r.amt;
    END LOOP;
END;
/"),
            ["Db2WhileDo"] = (new[] { "DATABASE", "DB2" }, @"create procedure p_loop (in n int)
begin
  declare i int default 0;
  while i < n do
    set i = i + 1;
  end while;
end",
@"CREATE PROCEDURE p_loop (IN n INT)
BEGIN
    DECLARE i INT DEFAULT 0;
    WHILE i < n DO
        SET i = i + 1;
    END WHILE;
END"),
        };

        /// <summary>
        /// xUnit runs the theory once per key and reports each case by its name.
        /// </summary>
        public static TheoryData<string> CaseNames => new(Cases.Keys);

        /// <summary>
        /// The keys of the dialect table, which the dialect theory runs one by one.
        /// </summary>
        public static TheoryData<string> DialectCaseNames => new(DialectCases.Keys);

        // The options come as pairs of name and value.
        private static string Format(string sql, params string[] options)
        {
            // A new OptionsApi starts from the default profile.
            OptionsApi op = new OptionsApi();
            // With no pairs, nothing is loaded and the defaults apply.
            if (options.Length > 0)
            {
                JObject profile = new JObject();
                // The loop steps by two. An odd count makes options[i + 1] throw
                // IndexOutOfRangeException.
                for (int i = 0; i < options.Length; i += 2)
                {
                    profile[options[i]] = options[i + 1];
                }
                // A misspelt option or value fails the test here instead of silently leaving the
                // default.
                Assert.Equal("", op.json2Table(profile.ToString()));
            }
            SQLFormatter f = new SQLFormatter(op);
            // The returned token list is not needed; the text is read from the formatter
            // afterwards.
            f.formatSQL(sql);
            // Removing \r lets every expected layout be written with \n alone.
            return f.getFormattedSQLinString().Replace("\r", "");
        }

        // The tokens of a text: literals and quoted names, words and numbers, and each other sign.
        private static IEnumerable<string> Tokens(string s) =>
            Regex.Matches(s, @"'(?:[^']|'')*'|""[^""]*""|\[[^\]]*\]|[\w@#$]+|\S").Select(m => m.Value.ToLowerInvariant());

        /// <summary>
        /// A batch with four GO lines in mixed case, and with words split over lines such as
        /// "not\nnull" and "group\nby".
        /// </summary>
        private const string Batch = "use shop\ngo\ncreate table t_log (id int\nnot\nnull)\nGO\nselect a\nfrom t_log o\njoin c\non c.id = o.id\nwhere id = 1\ngroup\nby a\ngo\nexec dbo.p_clean\nGO";

        [Theory]
        [MemberData(nameof(CaseNames))]
        public void StatementIsLaidOut(string name)
        {
            // Uses the default profile only.
            Assert.Equal(Cases[name].Layout, Format(Cases[name].Sql));
        }

        [Theory]
        [MemberData(nameof(DialectCaseNames))]
        public void ProcedureOfTheDialectIsLaidOut(string name)
        {
            // The options of each case are loaded before formatting.
            Assert.Equal(DialectCases[name].Layout, Format(DialectCases[name].Sql, DialectCases[name].Options));
        }

        [Fact]
        public void InformixKeepsEndWhileOnOneLine()
        {
            // Only the tail is checked: with the Informix rules, END WHILE; stays on one indented
            // line before the final END.
            Assert.EndsWith("    END WHILE;\nEND", Format(DialectCases["Db2WhileDo"].Sql, "DATABASE", "INFORMIX"));
        }

        [Fact]
        public void OnlyBlanksBreaksAndCaseChange()
        {
            // Every input of the main table plus the batch.
            foreach (string sql in Cases.Values.Select(c => c.Sql).Append(Batch))
            {
                // A double bracket loses its outer pair.
                string expected = sql.Replace("((a = 1))", "(a = 1)");
                // A rejoined double bracket would change the token list, so the expected text
                // drops the outer pair first. That is the only input whose tokens differ from the
                // formatted output.
                Assert.Equal(Tokens(expected), Tokens(Format(sql)));
                // The Oracle rules must keep the same tokens too.
                Assert.Equal(Tokens(expected), Tokens(Format(sql, "DATABASE", "ORACLE")));
            }
            // The batch has no double bracket, so its own tokens are expected when WHERE breaks
            // are switched off.
            Assert.Equal(Tokens(Batch), Tokens(Format(Batch, "LBB_WHERE", "false")));
        }

        [Fact]
        public void EscapeRulesReachLiteralsAndQuotedNames()
        {
            // FORMAT_LANGUAGE VBSTRING5 doubles each double quote, so "A b" becomes ""A b"".
            Assert.Equal("SELECT\n    \"\"A b\"\"\nFROM\n    t;", Format("select \"A b\" from t;", "FORMAT_LANGUAGE", "VBSTRING5"));
            // EDIT_REPL_SINGLEQUOTE doubles each single quote: the four quotes of 'it''s' become
            // the eight of ''it''''s''.
            Assert.Equal("SELECT\n    ''it''''s''\nFROM\n    t;", Format("select 'it''s' from t;", "EDIT_REPL_SINGLEQUOTE", "true"));
        }

        [Fact]
        public void GoAloneOnItsLineKeepsItsLine()
        {
            foreach (string formatted in new[] { Format(Batch), Format(Batch, "LB_ONELINESQL", "true") })
            {
                // The batch holds four GO lines, go and GO twice each. Both the normal and the
                // one-line layouts must keep each of them alone on its line.
                Assert.Equal(4, formatted.Split('\n').Count(l => l.Trim().Equals("go", StringComparison.OrdinalIgnoreCase)));
            }
        }

        [Fact]
        public void OneLineSqlJoinsAStatement()
        {
            // Each break becomes a single blank, and the input's lower case is kept.
            Assert.Equal("select a, b from t where x = 1 and y = 2;",
                Format("select a,\n b\nfrom t\nwhere x = 1\nand y = 2;", "LB_ONELINESQL", "true"));
        }

        [Fact]
        public void NoFormatKeepsTheInputLineBreaks()
        {
            string sql = "select a,\n  b from t\nwhere x = 1;";
            // The whole input comes back unchanged, including its indentation.
            Assert.Equal(sql, Format(sql, "NOFORMATWHOLESQL", "true"));
        }

        [Fact]
        public void CommentWordsFollowTheCommentOptions()
        {
            // ALI_LEFTPARACOMMENT removes the leading blanks of the block comment's second line.
            Assert.Equal("/* first line\nsecond line */\nSELECT\n    a\nFROM\n    t;",
                Format("/* first line\n        second line */\nselect a from t;", "ALI_LEFTPARACOMMENT", "true"));
            // With a width of 30, each line starts with "-- " and takes words while it fits. "--
            // one two three four five six" is exactly 30 characters, and adding " seven" would
            // make 36, so the next line starts with seven.
            Assert.Equal("-- one two three four five six\n-- seven eight nine ten eleven\n-- twelve thirteen",
                Format("-- one two three four five six seven eight nine ten eleven twelve thirteen", "LB_PAGEWIDTH", "30"));
        }

        [Fact]
        public void DatabaseSwitchesTheDialectRules()
        {
            const string sql = "sel a from t;";
            // The Teradata rules know sel as a keyword and lay it out like SELECT.
            Assert.Equal("SEL\n    a\nFROM\n    t;", Format(sql, "DATABASE", "TERADATA"));
            // Under the default rules sel is not a keyword, and the text stays on one line as
            // written.
            Assert.StartsWith("sel a", Format(sql));
        }

        [Fact]
        public void EachAssignmentStartsItsLine()
        {
            const string sql = "begin\na := 1;\nb := 2;\nc := a + b;\nd := c * 2;\nend;";
            const string layout = "BEGIN\n    a := 1;\n    b := 2;\n    c := a + b;\n    d := c * 2;\nEND;";
            // Each assignment starts its own line under BEGIN, indented one step.
            Assert.Equal(layout, Format(sql));
            // The Oracle rules give the same layout.
            Assert.Equal(layout, Format(sql, "DATABASE", "ORACLE"));
        }

        [Fact]
        public void TypeArgumentsStayOnOneLine()
        {
            // Type arguments get a blank before the bracket and after the comma, and stay on the
            // type's line.
            Assert.Equal("CREATE TABLE t (\n    pct DECIMAL (10, 2),\n    rid INT IDENTITY (1, 1)\n);",
                Format("create table t (pct decimal(10,2), rid int identity(1,1));"));
            // With the Oracle rules, a procedure written with @ parameters still gets one
            // parameter per indented line, and decimal(5,2) stays whole.
            Assert.StartsWith("CREATE PROCEDURE p\n    @pct DECIMAL (5, 2) = 10.0,\n",
                Format("create procedure p @pct decimal(5,2) = 10.0, @n int as begin select @n = 1; end", "DATABASE", "ORACLE"));
        }
    }
}
