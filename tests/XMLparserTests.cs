/*
 * Exercises XMLparser's cursor walk and string helpers. getNextTag returns the name of the next
 * tag from the cursor but does not move past it. Callers therefore advance the cursor themselves:
 * setCurrIndex to a found position, add2CurrIndex by an offset, or setCurrIndex2EndOfTag. At the
 * end of the data getNextTag returns null. The other tests pin tokenizing, one-pass replacement,
 * value conversions, the reference list and Base64 unscrambling.
 */
using System.Collections;
using Xunit;

namespace browserClient
{
    public class XMLparserTests
    {
        [Fact]
        public void tagWalkAsTheFormParsersUseIt()
        {
            XMLparser parser = new XMLparser();
            parser.setXMLdata("<form name=\"F1\"><prop id=\"3\" val=\"a &amp; b\"/><control type=\"E\"></control></form><task>");

            Assert.Equal("form", parser.getNextTag());
            // the cursor stays on the tag, so its attributes are read from there
            int close = parser.getXMLdata().IndexOf(">", parser.getCurrIndex());
            string tag = parser.getXMLsubstring(close);
            // Skipping the tag name makes the next substring start at the attributes, which
            // getTokens splits into name and value.
            parser.add2CurrIndex(tag.IndexOf("form") + "form".Length);
            ArrayList tokens = XMLparser.getTokens(parser.getXMLsubstring(close), "\"");
            Assert.Equal(new object[] { "name", "F1" }, tokens.ToArray());
            // Moving just past '>' puts the cursor before the next tag.
            parser.setCurrIndex(close + 1);

            Assert.Equal("prop", parser.getNextTag());
            int end = parser.getXMLdata().IndexOf("/>", parser.getCurrIndex());
            // Here the cursor is not advanced, so the tag name is cut off the substring instead.
            tokens = XMLparser.getTokens(parser.getXMLsubstring(end).Substring("<prop".Length), "\"");
            Assert.Equal(new object[] { "id", "3", "val", "a &amp; b" }, tokens.ToArray());
            // Token values stay escaped; ChangeSpecial turns &amp; back into &.
            Assert.Equal("a & b", parser.ChangeSpecial((string)tokens[3]));
            // The offset of 2 skips the "/>" of the empty tag.
            parser.setCurrIndex(end + 2);

            Assert.Equal("control", parser.getNextTag());
            parser.setCurrIndex2EndOfTag();
            // After moving past a tag, closing tags come back with their slash, as "/control".
            Assert.Equal("/control", parser.getNextTag());
            parser.setCurrIndex2EndOfTag();
            Assert.Equal("/form", parser.getNextTag());
            parser.setCurrIndex2EndOfTag();
            Assert.Equal("task", parser.getNextTag());
            parser.setCurrIndex2EndOfTag();
            Assert.Null(parser.getNextTag());
        }

        [Fact]
        public void tokenizeDropsOnlyTheEmptyEnds()
        {
            // A separator may be several characters long; empty pieces before the first and after
            // the last separator are dropped.
            Assert.Equal(new[] { "a", "b" }, XMLparser.tokenize("#+%a#+%b#+%", "#+%"));
            Assert.Empty(XMLparser.tokenize("#+%#+%", "#+%"));
            // An empty piece between separators is kept, while the trailing one is dropped.
            Assert.Equal(new[] { "1", "", "3" }, XMLparser.tokenize("1,,3,", ","));
        }

        [Fact]
        public void replaceInOnePassNeverRescansReplacedText()
        {
            XMLparser parser = new XMLparser();
            // Two backslashes become one, and "\-" becomes "-". The new backslash before the next
            // "-" is not scanned again, so the result is a\-b-.
            Assert.Equal("a\\-b-", parser.searchAndReplace("a\\\\-b\\-", new[] { "\\\\", "\\-" }, new[] { "\\", "-" }));
            Assert.Equal("x&lt;y", XMLparser.searchAndReplace("x<y", "<", "&lt;"));
            // Numeric character references are left as they are.
            Assert.Equal("&#044;", parser.ChangeSpecial("&#044;"));
        }

        [Fact]
        public void valueHelpers()
        {
            Assert.Equal("ab", XMLparser.rtrim("ab  "));
            Assert.Equal("", XMLparser.rtrim(null));
            Assert.Equal(12, XMLparser.getInt(" 12 "));
            Assert.True(XMLparser.getBoolean("1"));
            Assert.False(XMLparser.getBoolean("0"));
        }

        [Fact]
        public void refListKeepsTheTailWhole()
        {
            // The limit of 2 splits only at the first two commas, so the comma inside the tail's
            // attribute stays. Reset comes before the first MoveNext.
            IEnumerator tokens = new XMLparser().getReflist("-1,,<a x=\"1,2\"/>", ',', false, 2);
            tokens.Reset();
            tokens.MoveNext();
            tokens.MoveNext();
            Assert.Equal("", tokens.Current);
            tokens.MoveNext();
            Assert.Equal("<a x=\"1,2\"/>", tokens.Current);
        }

        [Fact]
        public void unScrambleReadsBase64InsideTheIslandComment()
        {
            XMLparser parser = new XMLparser();
            string scrambled = Base64.encode("<task id=\"é\"/>");
            Assert.Equal("<task id=\"é\"/>", parser.unScramble(scrambled));
            // The same Base64 text is also found when wrapped in a comment inside an element, and
            // the non-ASCII character survives the round trip.
            Assert.Equal("<task id=\"é\"/>", parser.unScramble("<empty><!--" + scrambled + "--></empty>"));
        }
    }
}
