/*
 * Checks that an error message is looked up by its id in the table of the thread's UI culture.
 * fr-FR falls back to the English text, and ids outside the table, such as 10 or -1, give null.
 */
using System.Globalization;
using System.Threading;
using Xunit;

namespace browserClient
{
    public class ErrorMsgTests
    {
        private static string lookUp(string culture, int msgId)
        {
            // The culture is restored in finally, so later code on this thread keeps its culture
            // even when the lookup throws.
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                return new ErrorMsg(new UtilStrByteMode()).getMessageString(msgId);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void messageIsInTheUsersLanguage()
        {
            Assert.Equal("Bad date", lookUp("en-US", 2));
            Assert.Equal("Bad date", lookUp("fr-FR", 2));
            Assert.Equal("日付が不正です.", lookUp("ja-JP", 2));
        }

        [Fact]
        public void idOutsideTheTableGivesNull()
        {
            Assert.Equal("Cursor cannot park on any control", lookUp("en-US", 9));
            Assert.Null(lookUp("en-US", 10));
            Assert.Null(lookUp("ja-JP", -1));
        }
    }
}
