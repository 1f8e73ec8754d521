/*
 * Checks how DisplayConvertor turns internal values into displayed text and back, and how
 * client-side expressions compute over a task's fields. A ClientManager is built bare or, through
 * withEnv, after loading an env tag that sets separators, date mode or century. show and read
 * build a PIC from a picture string and a type character and run mg2disp or disp2mg. For
 * expressions, fields with fixed values are added to a bare task's data view. Each expression is
 * then parsed from an exp tag fed into the same parser.
 */
using Xunit;

namespace browserClient
{
    /// <summary>
    /// Internal values shown through pictures and read back, and expressions that the client
    /// computes.
    /// </summary>
    public class ValueTests
    {
        /// <summary>
        /// The tests expect this value to display as "0" and to convert to 0.0.
        /// </summary>
        private const string NUM_NULL = "FF00000000000000000000000000000000000000";
        /// <summary>
        /// Internal value that the default date mode displays as 05/03/2024.
        /// </summary>
        private const string MARCH_5_2024 = "738950";

        private static ClientManager withEnv(string env)
        {
            ClientManager cm = new ClientManager();
            // The env tag must be in the parser before fillData, which reads it from there.
            cm.getXMLParser().setXMLdata(env);
            cm.getEnvironment().fillData();
            return cm;
        }

        private static string show(ClientManager cm, string mgVal, string pic, char type, string range = "")
        {
            // Only the logical test passes a range; every other call leaves it empty.
            return cm.getDisplayConvertor().mg2disp(mgVal, range, new PIC(pic, type, cm, 0), 0);
        }

        private static string read(ClientManager cm, string disp, string pic, char type)
        {
            // Throws WrongFormatException when the text does not fit the picture, as the read-back
            // test shows.
            return cm.getDisplayConvertor().disp2mg(disp, "", new PIC(pic, type, cm, 0), 0);
        }

        [Fact]
        public void numbersShowWithTheEnvironmentsSeparators()
        {
            ClientManager cm = withEnv("<env decimal=\",\" thousands=\".\"/>");
            // With "," as the decimal sign and "." for thousands, 1234567.5 is padded to two
            // decimals and grouped as 1.234.567,50.
            Assert.Equal("1.234.567,50", show(cm, "1234567.5", "N12.2C", 'N'));
            // The "-" in the picture allows a sign, so -7.25 shows as -7,25. Compare "-5" read
            // through N6 below, which throws.
            Assert.Equal("-7,25", show(cm, "-7.25", "N-7.2", 'N'));
            Assert.Equal("42", show(cm, "42", "N6", 'N'));
            Assert.Equal("0", show(cm, NUM_NULL, "N6", 'N'));
            // Adding C to the signed picture gives a mask length of 13.
            Assert.Equal(13, new PIC("N-7.2C", 'N', cm, 0).getMaskLength());
        }

        [Fact]
        public void alphaShowsAsItIs()
        {
            ClientManager cm = new ClientManager();
            Assert.Equal("abc  ", show(cm, "abc  ", "A30", 'A'));
            // A picture given only as "30" with type A still yields a mask length of 30.
            Assert.Equal(30, new PIC("30", 'A', cm, 0).getMaskLength());
            // A null alpha value shows as an empty string.
            Assert.Equal("", show(cm, null, "A30", 'A'));
        }

        [Fact]
        public void datesShowInTheDateMode()
        {
            ClientManager cm = new ClientManager();
            Assert.Equal("05/03/2024", show(cm, MARCH_5_2024, "D10", 'D'));
            Assert.Equal("05/03/24", show(cm, MARCH_5_2024, "D8", 'D'));
            // A zero date shows empty, unlike the zero time below, which shows 00:00:00.
            Assert.Equal("", show(cm, "0", "D10", 'D'));
            // Date mode B with a "-" separator orders the date as year-month-day; mode A below
            // gives month/day/year.
            Assert.Equal("2024-03-05", show(withEnv("<env datemode=\"B\" date=\"-\"/>"), MARCH_5_2024, "D10", 'D'));
            Assert.Equal("03/05/2024", show(withEnv("<env datemode=\"A\"/>"), MARCH_5_2024, "D10", 'D'));
        }

        [Fact]
        public void timesShowWithOrWithoutSeconds()
        {
            ClientManager cm = new ClientManager();
            Assert.Equal("12:34:56", show(cm, "45296", "T8", 'T'));
            // The T5 picture drops the seconds of the same value.
            Assert.Equal("12:34", show(cm, "45296", "T5", 'T'));
            Assert.Equal("00:00:00", show(cm, "0", "T8", 'T'));
        }

        [Fact]
        public void logicalsShowTheirRangeTexts()
        {
            ClientManager cm = new ClientManager();
            Assert.Equal("True", show(cm, "1", "L5", 'B'));
            Assert.Equal("False", show(cm, "0", "L5", 'B'));
            // A range text replaces the default True/False, so 0 shows as the second entry, No.
            Assert.Equal("No", show(cm, "0", "L3", 'B', "Yes,No"));
            Assert.True(DisplayConvertor.toBoolean("1"));
            Assert.False(DisplayConvertor.toBoolean(null));
        }

        [Fact]
        public void datesAndNumbersReadBackToTheirInternalForm()
        {
            ClientManager cm = withEnv("<env decimal=\",\" thousands=\".\" century=\"1950\"/>");
            // The century setting lets the two-digit year of D8 ("05/03/24") read back to the same
            // internal value.
            Assert.Equal(MARCH_5_2024, read(cm, show(cm, MARCH_5_2024, "D8", 'D'), "D8", 'D'));
            Assert.Equal("1234567.5", read(cm, show(cm, "1234567.5", "N12.2C", 'N'), "N12.2C", 'N'));
            Assert.Throws<WrongFormatException>(() => read(cm, "-5", "N6", 'N'));
            // A day that the month does not have is refused, not rolled over.
            Assert.Throws<WrongFormatException>(() => read(cm, "31/02/2024", "D10", 'D'));
        }

        [Fact]
        public void theNullNumericReadsAsZeroAndGarbageThrows()
        {
            Assert.Equal(0.0, new NUM_TYPE(NUM_NULL, null).to_double());
            Assert.Equal(1.5, new NUM_TYPE(" 1.50", null).to_double());
            // Unlike disp2mg, this constructor throws the framework's FormatException on text that
            // is not a number.
            Assert.Throws<System.FormatException>(() => new NUM_TYPE("abc", null));
        }

        /// <summary>
        /// a field whose value is given
        /// </summary>
        private class GivenField : Field
        {
            private readonly string name;
            private readonly char type;
            private readonly string val;

            /// <summary>
            /// Name, type and value are fixed, so expressions can read them without any record.
            /// </summary>
            internal GivenField(DataView dv, int id, string name, char type, string val) : base(dv, id)
            {
                this.name = name;
                this.type = type;
                this.val = val;
            }

            protected internal override string getName() { return name; }
            protected internal override char getType() { return type; }
            protected internal override string getValue(bool checkNullArithmetic) { return val; }
            /// <summary>
            /// Only a null value is null, which the NOTE field relies on.
            /// </summary>
            protected internal override bool isNull() { return val == null; }
        }

        private static Expression clientExp(ClientManager cm, Task task, string text)
        {
            // The expression sits in an XML attribute, so callers write > and ' as &gt; and
            // &apos;. Id 3 and compute_by C are what getId and computedByClientOnly report.
            cm.getXMLParser().setXMLdata("<exp id=\"3\" type=\"N\" compute_by=\"C\" val=\"" + text + "\"/>");
            Expression exp = new Expression(task, cm);
            // Parses the tag just set, so each call replaces the parser's data before reading it.
            exp.fillData();
            return exp;
        }

        [Fact]
        public void anExpressionOfTheClientComputesWithTheTasksFields()
        {
            ClientManager cm = new ClientManager();
            Task task = new Task(cm);
            string[][] fields = { new[] { "PRICE", "N", "12.5" }, new[] { "QTY", "N", "2" }, new[] { "NAME", "A", "Bob  " },
                new[] { "PAID", "B", "1" }, new[] { "NOTE", "A", null } };
            for (int i = 0; i < fields.Length; i++)
                task.getDataView().getFieldsTab().addField(new GivenField(task.getDataView(), i, fields[i][0], fields[i][1][0], fields[i][2]));

            Expression exp = clientExp(cm, task, "[PRICE] * [QTY] + 0.5");
            Assert.Equal(3, exp.getId());
            Assert.True(exp.computedByClientOnly());
            // 12.5 * 2 + 0.5 gives 25.5.
            Assert.Equal("25.5", exp.evaluate('N', 10));
            Assert.Equal("1", clientExp(cm, task, "[PAID] and [PRICE] &gt; 10").evaluate('B', 1));
            // "Bob  " loses its trailing spaces before "by" is added, and "Bobby" is cut to length
            // 4, giving "Bobb".
            Assert.Equal("Bobb", clientExp(cm, task, "[NAME] + &apos;by&apos;").evaluate('A', 4));
            // A null field makes the whole result null.
            Assert.Null(clientExp(cm, task, "[NOTE]").evaluate(' ', 10));
        }
    }
}
