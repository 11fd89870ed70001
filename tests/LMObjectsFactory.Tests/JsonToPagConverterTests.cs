/*
 * xUnit tests that copy a fixture site folder into a fresh temporary directory for each test, run
 * the converter on site.lwc, and check the palette, project and index.pag text it writes. Some
 * tests first edit site.json, or delete it, and then expect the output shown or a failure.
 */
using System;
using System.IO;
using Xunit;

namespace LMObjectsFactory.Tests
{
    public class JsonToPagConverterTests : IDisposable
    {
        /// <summary>
        /// The random folder name keeps test runs apart, and the extra "site" level gives Dispose
        /// one parent folder to delete.
        /// </summary>
        private readonly string m_siteDirPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "site");

        public JsonToPagConverterTests()
        {
            Directory.CreateDirectory(m_siteDirPath);
            // Each test gets its own copy of the fixture, so a test that edits site.json leaves
            // the others unaffected.
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "site")))
            {
                File.Copy(file, Path.Combine(m_siteDirPath, Path.GetFileName(file)));
            }
        }

        public void Dispose()
        {
            // Deleting the parent also removes anything written beside the site folder, such as
            // outside.pag.
            Directory.Delete(Path.GetDirectoryName(m_siteDirPath), true);
        }

        private bool Convert()
        {
            return new JsonToPagConverter(Path.Combine(m_siteDirPath, "site.lwc")).convertJsonToPag();
        }

        private string ConvertPage()
        {
            Assert.True(Convert());
            // Line endings are normalised so the expected strings can use \n on every platform.
            return File.ReadAllText(Path.Combine(m_siteDirPath, "index.pag")).Replace("\r\n", "\n");
        }

        [Fact]
        public void Convert_WritesPaletteProjectAndPage()
        {
            string page = ConvertPage();

            // One line per palette colour: the name, then the A, R, G and B values, inside a
            // MASKCOLOR block.
            Assert.Equal(new[] { "MASKCOLOR {", "Color1 255 10 20 30", "Color2 255 200 210 220", "Color3 255 0 128 255", "Color4 128 255 255 255", "}" },
                         File.ReadAllLines(Path.Combine(m_siteDirPath, "Palette.LMPAL")));
            string lwc = File.ReadAllText(Path.Combine(m_siteDirPath, "site.lwc")).Replace("\r\n", "\n");
            Assert.Contains("version : 1.0\n", lwc);
            Assert.Contains("\nindex.pag\n", lwc);
            Assert.DoesNotContain("WCX_STR", lwc);
            string separator = "-------------------------------------------------------------------------\n";
            Assert.StartsWith("DALSATIX-HYPERMEDIA PAGE\nversion : 1.0\n" + separator + "MASKCOLOR {\n.\\Palette.LMPAL\n}\n" + separator + "LMPAGE.DLL\n", page);
        }

        [Fact]
        public void Convert_ProjectFileInCurrentFolder()
        {
            string currentDirPath = Directory.GetCurrentDirectory();
            // The current directory is process-wide, so it is restored in finally even if the
            // assertion throws.
            Directory.SetCurrentDirectory(m_siteDirPath);
            try
            {
                Assert.True(new JsonToPagConverter("site.lwc").convertJsonToPag());
            }
            finally
            {
                Directory.SetCurrentDirectory(currentDirPath);
            }
            Assert.True(File.Exists(Path.Combine(m_siteDirPath, "index.pag")));
        }

        [Fact]
        public void Page_LinesTakenFromProperties()
        {
            Assert.Contains("LMPAGE.DLL\nindex\n7\nPAGE {\nTT:Welcome\n0 0 1024 768 \n0\n1\nARGB:7FFF8000\nARGB:FF0000FF\n2\n.\\images\\bg.jpg\n}\n", ConvertPage());
        }

        [Fact]
        public void WebText_BecomesTextBlock()
        {
            Assert.Contains("LMTXT.DLL\ntext1\n0\nTEXTE {\n20 20 400 100\nHTML [\nHello\n\nworld\n] HTML\n0 0 0 0\n", ConvertPage());
        }

        [Fact]
        public void CustomCode_ColorCodesTakenFromPalette()
        {
            string jsonPath = Path.Combine(m_siteDirPath, "site.json");
            // Appends a palette colour token after a marker in site.json; the expected
            // rgb(10,20,30) matches Color1's R, G and B.
            File.WriteAllText(jsonPath, File.ReadAllText(jsonPath).Replace("__B__)", "__B__)__WC__COLOR__TextColor1__R__"));

            Assert.Contains("LMOWEB.DLL\ncode1\n0\nOBJWEB {\n20 120 400 30\nPropertyBag{\n{\"OrderPosition\":\"2\",\"IsCustomCode\":\"true\",\"TextText\":\"<hr style=\\\"color:rgb(10,20,30)\\\">\\n<br>\"}\n}\n}\n", ConvertPage());
        }

        [Fact]
        public void Button_TextColorFromIconPaletteColor()
        {
            // Color3 is 255 0 128 255, so each channel becomes two hex digits: FF, 00, 80, FF
            // gives ARGB:FF0080FF.
            Assert.Contains("{\"OrderPosition\":\"3\",\"Text\":\"Go\",\"IconColor1\":\"Color3\",\"TextColor\":\"ARGB:FF0080FF\"}", ConvertPage());
        }

        [Fact]
        public void Menu_ElementsFlattenedInOrderPosition()
        {
            // Menu elements are numbered Element0 and Element1 in OrderPosition order, 2 then 10,
            // and the quotes in the text stay escaped.
            Assert.Contains("LMSimpleMenu.DLL\nmainMenu\n0\nMENU {\n20 160 600 40\nPropertyBag{\n{\"OrderPosition\":\"4\",\"MenuInstanceName\":\"mainMenu\",\"Orientation\":\"horizontal\","
                            + "\"Element0OrderPosition\":\"2\",\"Element0Text\":\"Home\",\"Element0Link\":\"index.pag\","
                            + "\"Element1OrderPosition\":\"10\",\"Element1Text\":\"Contact \\\"us\\\"\",\"Element1Link\":\"contact.pag\"}\n}\n}\n", ConvertPage());
        }

        [Fact]
        public void Image_FileFromImgFileOrMask()
        {
            string page = ConvertPage();

            Assert.Contains("image1\n0\nIMAGE {\n20 220 200 150\n.\\images\\photo.jpg\nPropertyBag{\n", page);
            Assert.Contains("image2\n0\nIMAGE {\n240 220 200 150\n.\\images\\mask.png\nPropertyBag{\n", page);
        }

        [Fact]
        public void Panel_BodyBackgroundRemoved()
        {
            Assert.Contains("PANEL {\n20 400 600 200\nPropertyBag{\n{\"OrderPosition\":\"10\"}\n}\n}\n", ConvertPage());
        }

        [Fact]
        public void Children_WrittenInOrderPosition()
        {
            string page = ConvertPage();

            int previousIndex = -1;
            foreach (string name in new[] { "text1", "code1", "button1", "mainMenu", "image1", "image2", "panel1" })
            {
                // The surrounding newlines match only a whole line. An absent name returns -1, and
                // -1 > -1 is false, so an absent first name fails.
                int index = page.IndexOf("\n" + name + "\n");
                Assert.True(index > previousIndex, name);
                previousIndex = index;
            }
        }

        [Fact]
        public void Convert_MissingJson_ReturnsFalseAndWritesNothing()
        {
            string lwcPath = Path.Combine(m_siteDirPath, "site.lwc");
            File.Delete(Path.Combine(m_siteDirPath, "site.json"));

            Assert.False(Convert());
            // The project file still holds its copied text and is the only file left, so a failed
            // run leaves no output.
            Assert.Equal("site.json\n", File.ReadAllText(lwcPath));
            Assert.Equal(new[] { lwcPath }, Directory.GetFiles(m_siteDirPath));
        }

        [Fact]
        public void Convert_PageOutsideFolder_ReturnsFalseAndWritesNothingThere()
        {
            string jsonPath = Path.Combine(m_siteDirPath, "site.json");
            // Rewrites the page name to ../outside.pag; the test expects failure and no file in
            // the parent folder.
            File.WriteAllText(jsonPath, File.ReadAllText(jsonPath).Replace("\"fileName\", \"Value\": \"index.pag\"", "\"fileName\", \"Value\": \"../outside.pag\""));

            Assert.False(Convert());
            Assert.False(File.Exists(Path.Combine(m_siteDirPath, "..", "outside.pag")));
        }
    }
}
