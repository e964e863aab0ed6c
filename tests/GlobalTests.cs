/*
 * Unit tests of the static Global helpers: building names from backslash paths, checking a grid
 * value by its type, and loading icons. The paper-name and icon tests first drop any shared kernel
 * and then build a new ArchiDMSNET_Class. Its constructor leaves a fresh kernel in
 * ArchiDMSNET_Class.kernel, which the test then sets up. The validation test pins the thread
 * culture to pl-PL and restores it afterwards.
 */
using System;
using System.Globalization;
using System.Threading;
using NorriLix;
using Xunit;

namespace Tests
{
    public class GlobalNamesTests
    {
        /// <summary>
        /// A negative position keeps that many trailing segments of A\B\C\D and a positive one
        /// skips that many leading ones. "-9" keeps all four segments, while "4" and "+9" skip
        /// every segment and give an empty name.
        /// </summary>
        [Theory]
        [InlineData("-1", "D")]
        [InlineData("-2", "C_D")]
        [InlineData("-3", "B_C_D")]
        [InlineData("-4", "A_B_C_D")]
        [InlineData("-9", "A_B_C_D")]
        [InlineData("+1", "B_C_D")]
        [InlineData("2", "C_D")]
        [InlineData("4", "")]
        [InlineData("+9", "")]
        public void GetProjectNamesKeepsOrSkipsSegments(string pozycja, string expected)
        {
            Assert.Equal(expected, Global.GetProjectNames(pozycja, "_", "", @"A\B\C\D"));
        }

        [Fact]
        public void GetProjectNamesReplacesCaseInsensitivelyInListOrder()
        {
            // Replacement entries are separated by a backslash and written old:new. After +1 drops
            // Projekty, Budowa becomes BUD and then c becomes X, which gives BUD-X1.
            Assert.Equal("BUD-X1", Global.GetProjectNames("+1", "-", @"budowa:BUD\c:X", @"Projekty\Budowa\c1"));
            // an entry that does not occur changes nothing
            Assert.Equal("Budowa-c1", Global.GetProjectNames("+1", "-", "zz:Q", @"Projekty\Budowa\c1"));
        }

        [Fact]
        public void GetPaperNameDropsArchiwumAndPadsTheCount()
        {
            Run.NoSharedKernel();
            new ArchiDMSNET_Class();
            ArchiDMSNET_Class.kernel.DataBaseName = "DB";
            Global.DocMaxLen = 64;
            string name = "";
            // The expected names drop the leading X and Y segments and drop ARCHIWUM in any case.
            // The remaining segments are joined with dashes after 01 and the database name, and
            // the count is padded to three digits. 1234 stays whole and -5 becomes 000.
            Global.GetPaperName(ref name, @"\X\Y\Proj\ARCHIWUM\Sub", 7);
            Assert.Equal("01-DB-Proj-Sub-007", name);
            name = "";
            Global.GetPaperName(ref name, @"\X\Y\archiwum", 42);
            Assert.Equal("01-DB-042", name);
            name = "";
            Global.GetPaperName(ref name, "", 1234);
            Assert.Equal("01-DB-1234", name);
            name = "";
            Global.GetPaperName(ref name, @"\X", -5);
            Assert.Equal("01-DB-000", name);
        }
    }

    public class GlobalValidateTests
    {
        /// <summary>
        /// A failed number gives "0" and a failed date gives the minimum DateTime. Type 9 returns
        /// false and hands the input back unchanged.
        /// </summary>
        [Theory]
        [InlineData("", 1, true, "")]
        [InlineData("dowolny tekst", 0, true, "dowolny tekst")]
        [InlineData("0042", 1, true, "42")]
        [InlineData("12a", 1, false, "0")]
        [InlineData("3,5", 2, true, "3,5")]
        [InlineData("x", 2, false, "0")]
        [InlineData("05.03.2024", 3, true, "2024-03-05")]
        [InlineData("31.02.2024", 3, false, "0001-01-01")]
        [InlineData("1", 9, false, "1")]
        public void ValidateValueOfCurrentRowChecksByType(string value, int type, bool valid, string expected)
        {
            var old = Thread.CurrentThread.CurrentCulture;
            // pl-PL makes the comma the decimal separator and dd.MM.yyyy a valid date, which the
            // 3,5 and 05.03.2024 rows need. The finally block keeps the culture from leaking into
            // other tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            try
            {
                Assert.Equal(valid, Global.ValidateValueOfCurrentRow(value, out string outValue, type));
                Assert.Equal(expected, outValue);
            }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }
    }

    public class GlobalIconsTests
    {
        [Fact]
        public void LoadIconsLoadsTheResourceImagesUnderMono()
        {
            Run.NoSharedKernel();
            new ArchiDMSNET_Class();
            // without a database the images of the resources are all in before the database's own are asked for
            Assert.ThrowsAny<Exception>(() => Global.LoadIcons());
            // The second argument of Assert.True names the missing key when an image is absent.
            foreach (var key in new[] { "WIELE", "TIME", "paper", "paper.2", "nofile", "nofile.2", "sprawa_close", "sprawa_edy_open_lupka",
                "sprawa_zat_open_lupka", "sprawa_zamk_nadz_open", "sprawa_wycof_lupka", "sprawa_node_open_lupka", "projekt_nadz_open",
                "SEARCH1", "SEARCH2", "DOKUMENTY", "DOKUMENTY_WYKRZYKNIK", "DOKUMENTY_SZARE" })
                Assert.True(Global.icons.Images.ContainsKey(key), key);
        }
    }
}
