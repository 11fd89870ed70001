/*
 * Converts a project stored as JSON into text files: a palette file, a project file filled from a
 * template, and one .pag file per top-level object. convertJsonToPag drives the work: it finds and
 * deserializes the JSON, writes the palette and project file, then writes each page as a fixed
 * header followed by the output of getCompleteObjInnerPag. That method walks the object tree
 * depth-first. Each object's InnerPag text gets a child count and a JSON property bag, is then
 * reshaped by object type, and is followed by a dashed separator and all its descendants. Several
 * steps change the deserialized objects in place, so the order of calls matters.
 */
using LMObjectsFactoryCommon;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace LMObjectsFactory
{
    /// <summary>
    /// Helper for breaking long strings into fixed-size pieces.
    /// </summary>
    static class StringExtensions
    {
        /// <summary>
        /// Yields consecutive chunks of at most length characters, and the final chunk holds
        /// whatever remains. For example, "abcdefg" with length 3 gives "abc", "def", "g", and an
        /// empty input yields nothing.
        /// </summary>
        public static IEnumerable<string> SplitOnLength(this string input, int length)
        {
            int index = 0;
            while (index < input.Length)
            {
                // When a chunk would reach or pass the end, Substring(index) takes the remainder
                // instead, so the length never runs past the string.
                if (index + length < input.Length)
                    yield return input.Substring(index, length);
                else
                    yield return input.Substring(index);

                index += length;
            }
        }
    }

    public class JsonToPagConverter
    {
        /// <summary>
        /// Path of the project file. Its first line names the JSON file relative to the project
        /// file's own folder, and exportLWC later overwrites this same file.
        /// </summary>
        public string m_projectFilePath { get; set; }

        /// <summary>
        /// Compares digit runs by numeric value, so an OrderPosition of "9" sorts before "10"
        /// rather than after it as a plain character comparison would.
        /// </summary>
        private static readonly StringComparer m_orderPositionComparer = StringComparer.Create(CultureInfo.InvariantCulture, CompareOptions.NumericOrdering);

        public JsonToPagConverter(string projectFilePath)
        {
            m_projectFilePath = projectFilePath;
        }

        /// <summary>
        /// Returns true on success. Any exception during conversion is caught and reported as
        /// false, including a missing JSON file, an empty project file or a page name outside the
        /// folder. Files written before the failure stay on disk.
        /// </summary>
        public bool convertJsonToPag()
        {
            bool error = false;
            //get project json file
            try
            {
                string projectDirPath = Path.GetDirectoryName(Path.GetFullPath(m_projectFilePath));
                // The JSON path must be read here, before exportLWC replaces the project file's
                // contents with the template.
                string jsonFilePath = projectDirPath + Path.DirectorySeparatorChar + File.ReadLines(m_projectFilePath).First();
                if (File.Exists(jsonFilePath))
                {
                    string json = File.ReadAllText(jsonFilePath);
                    // Palette and page files both go into the JSON file's folder, so the relative
                    // ".\Palette.LMPAL" reference in each page header resolves next to the pages.
                    string assetsPath = Path.GetDirectoryName(jsonFilePath);

                    Projet proj = JsonConvert.DeserializeObject<Projet>(json);

                    //export palette
                    exportPalette(proj.Palette.PaletteColors.ToList(), assetsPath);

                    //export project lwc
                    exportLWC(ref proj);

                    // Each top-level object is treated as a page and gets its own .pag file, named
                    // by its "fileName" property, overwriting any existing file.
                    List<Objet> pages = proj.Objets.ToList();
                    for (int i = 0; i < pages.Count(); i++)
                    {
                        Objet page = pages[i];
                        // The name comes from the JSON data, so it is checked to stay inside the
                        // assets folder before a writer is opened.
                        string pageFilePath = getPathInsideFolder(assetsPath, page.PropertyBag.FindValue("fileName"));
                        StreamWriter outputFile = new StreamWriter(pageFilePath, false);
                        outputFile.Write(getPagHeader(ref proj));
                        outputFile.Write(getCompleteObjInnerPag(ref page, ref proj));
                        outputFile.Flush();
                        outputFile.Close();
                    }
                }
                else
                {
                    error = true;
				}
            }
            catch (Exception)
            {
                error = true;
            }

            return !error;
        }

        /// <summary>
        /// Resolves fileName against folderPath and throws IOException unless the result lies
        /// strictly inside the folder; convertJsonToPag turns that into a false result. Example:
        /// folder "C:\p" with name "..\x.pag" resolves to "C:\x.pag", which does not start with
        /// "C:\p\", so it throws. An empty name resolves to the folder itself and fails the length
        /// check.
        /// </summary>
        private static string getPathInsideFolder(string folderPath, string fileName)
        {
            // The trailing separator makes the prefix test reject sibling folders, so
            // "C:\pages2\a.pag" does not pass for the folder "C:\pages".
            string folderFullPath = Path.GetFullPath(folderPath + Path.DirectorySeparatorChar);
            string fileFullPath = Path.GetFullPath(folderPath + Path.DirectorySeparatorChar + fileName);
            if (fileFullPath.Length <= folderFullPath.Length || !fileFullPath.StartsWith(folderFullPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Page file name points outside the project folder: " + fileName);
            }
            return fileFullPath;
        }

        /// <summary>
        /// Rewrites each "rgba(r, g, b, a)" as "ARGB:" followed by alpha, red, green and blue in
        /// two-digit hex. Alpha is scaled from 0–1 to 0–255 and truncated by the int cast. Example:
        /// "rgba(255, 0, 128, 0.5)" gives 0.5*255 = 127.5, which becomes 127 = "7F", so the result
        /// is "ARGB:7FFF0080". Input that does not match is returned unchanged.
        /// </summary>
        private string getBgColor(string bgColor)
        {
            return Regex.Replace(bgColor, @"rgba[(]([0-9]+)\W+([0-9]+)\W+([0-9]+)\W+(.+)[)]", m => "ARGB:" +
                            ((int)(double.Parse(m.Groups[4].ToString(), CultureInfo.InvariantCulture) * 255)).ToString("X2") +
                            int.Parse(m.Groups[1].ToString()).ToString("X2") +
                            int.Parse(m.Groups[2].ToString()).ToString("X2") +
                            int.Parse(m.Groups[3].ToString()).ToString("X2")
           );
        }

        /// <summary>
        /// Rewrites a page's header lines from its property bag. At "PAGE {" it steps through the
        /// next nine lines by index: the first becomes the title, and the second gets its third and
        /// fourth numbers replaced by width and height. The third and fourth are copied, and the
        /// fifth to eighth become background color 1, background color 2, gradient orientation and
        /// background image. The ninth goes to the common append at the end of the loop.
        /// </summary>
        private string getPageInnerPag(ref Objet page)
        {
            string outString = "";
            // Splits on both CRLF and LF, because getInnerPagWithNbChildren rejoined the lines
            // with Environment.NewLine.
            string[] splitInnerPag = page.InnerPag.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (int i = 0; i < splitInnerPag.Length; i++)
            {
                string line = splitInnerPag[i];
                if (line == "PAGE {")
                {
                    outString += line + Environment.NewLine;
                    line = splitInnerPag[++i];

                    //title
                    outString += "TT:" + page.PropertyBag.FindValue("title") + Environment.NewLine;
                    line = splitInnerPag[++i];

                    //page width and height
                    string pageWidth = page.PropertyBag.FindValue("W");
                    string pageHeight = page.PropertyBag.FindValue("H");
                    // Keeps the first two numbers and the separators; e.g. "0 0 800 600 " with
                    // W=1024 and H=768 becomes "0 0 1024 768 ". The replacement already ends in a
                    // newline, so none is added after it.
                    outString += Regex.Replace(line, @"([0-9.]+\W+[0-9.]+\W+)[0-9.]+(\W+)[0-9.]+(\W+)",
                                m => m.Groups[1].ToString() + pageWidth + m.Groups[2].ToString() + pageHeight + m.Groups[3].ToString() + Environment.NewLine
                    );
                    line = splitInnerPag[++i];

                    //hauteur pied de page
                    outString += line + Environment.NewLine;
                    line = splitInnerPag[++i];

                    //page number
                    outString += line + Environment.NewLine;
                    line = splitInnerPag[++i];

                    //bg color 1
                    outString += getBgColor(page.PropertyBag.FindValue("bgColor1")) + Environment.NewLine;
                    line = splitInnerPag[++i];

                    //bg color 2
                    outString += getBgColor(page.PropertyBag.FindValue("bgColor2")) + Environment.NewLine;
                    line = splitInnerPag[++i];

                    //bg orientation
                    var orientation = page.PropertyBag.FindValue("bgGradientOrientation");
                    // Orientation codes are 2 for "vertical", 1 for "horizontal" and 0 for
                    // anything else, including an empty value.
                    outString += (orientation == "vertical" ? "2" : orientation == "horizontal" ? "1" : "0") + Environment.NewLine;
                    line = splitInnerPag[++i];

                    //bg image
                    var bgFileName = page.PropertyBag.FindValue("bgImgSrc");
                    // A query string such as "?v=3" is dropped so only the file path is written,
                    // with forward slashes turned into backslashes. An empty name is written as
                    // "NULL".
                    if(bgFileName.Contains("?") )
                    {
                        bgFileName = bgFileName.Split('?')[0];
                    }
					bgFileName = bgFileName.Replace("/", "\\");
					outString += (bgFileName != "" ? bgFileName : "NULL") + Environment.NewLine;
                    line = splitInnerPag[++i];
				}

                //last line
                if(i == 26)
                {
                    // The line at index 26 of the split text is replaced with this fixed value;
                    // the index counts from the very first line, including those before "PAGE {".
                    line = "0 1 0 0 600 0 0 0 0";
                }
                // Every line but the last gets a newline, so the result has no trailing newline.
                outString += line + (i < splitInnerPag.Length - 1 ? Environment.NewLine : "");
			}
            return outString;
        }

        /// <summary>
        /// For a web object that is not custom code, turns it into a text object: the "LMOWEB.DLL"
        /// line becomes LMTXT.DLL and the "OBJWEB {" block becomes a "TEXTE {" block built from
        /// TextText. Custom-code objects are copied line by line, each followed by a newline.
        /// </summary>
        private string getObjWebTextInnerPag(ref Objet obj)
        {
            string outString = "";
            string[] splitInnerPag = obj.InnerPag.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (int i = 0; i < splitInnerPag.Length; i++)
            {
                if (splitInnerPag[i] == "LMOWEB.DLL" && obj.PropertyBag.FindValue("IsCustomCode") != "true")
                {
                    outString += "LMTXT.DLL" + Environment.NewLine;
                }
                else if (splitInnerPag[i] == "OBJWEB {" && obj.PropertyBag.FindValue("IsCustomCode") != "true")
                {
                    outString += "TEXTE {" + Environment.NewLine;
                    // The line directly after the block opener is copied unchanged before the HTML
                    // section.
                    i++;
					outString += splitInnerPag[i] + Environment.NewLine;
					outString += "HTML [" + Environment.NewLine;
                    string text = obj.PropertyBag.FindValue("TextText");
					// Doubled LF paragraph breaks become doubled platform newlines. The text is
					// then cut purely by position into 2000-character lines, so a 4500-character
					// text becomes lines of 2000, 2000 and 500.
					text = text.Replace("\n\n", Environment.NewLine + Environment.NewLine);
                    text = string.Join(Environment.NewLine, text.SplitOnLength(2000));
                    outString += text + Environment.NewLine;
					outString += "] HTML" + Environment.NewLine;
                    //userdata
					outString += "0 0 0 0" + Environment.NewLine;
                    //stylesheet
					outString += "0 0 0 0" + Environment.NewLine;
                    //color id?
					outString += "Color10" + Environment.NewLine;
                    //hyperlinkText/editable
					outString += "0 0 1 0" + Environment.NewLine;
                    //bordercolor
					outString += "0 0 255 0" + Environment.NewLine;
                    //bgcolor
					outString += "0 0 0 0" + Environment.NewLine;
                    outString += "}";
                    // Output stops after the closing brace, so the original lines after the opener
                    // and its next line are not written.
                    break;
				}
				else
                {
                    outString += splitInnerPag[i] + Environment.NewLine;
                }
            }
            return outString;
        }

        /// <summary>
        /// MatchEvaluator for the __WC__ tokens in custom-code text. Splitting on "__" puts the
        /// color name at index 3 and the channel at index 4: "__WC__COLOR__BackgroundColor2__G__"
        /// gives "", "WC", "COLOR", "BackgroundColor2", "G", "", so it returns the green value of
        /// palette entry 1 in decimal. A token without "COLOR", or with an unknown name or channel,
        /// yields an empty string and so disappears from the text.
        /// </summary>
        private string replaceColor(Match m, List<PaletteColor> palettesColors)
        {
            string[] wordsInMatch = Regex.Split(m.ToString(), "__");
            if (wordsInMatch.Contains("COLOR"))
            {
                string color = "";
                PaletteColor curColor = null;
                switch (wordsInMatch[3])
                {
                    // BackgroundColorN reads palette entry N−1, so the palette needs at least N
                    // entries for that name.
                    case "BackgroundColor1": curColor = palettesColors[0]; break;
                    case "BackgroundColor2": curColor = palettesColors[1]; break;
                    case "BackgroundColor3": curColor = palettesColors[2]; break;
                    case "BackgroundColor4": curColor = palettesColors[3]; break;
                }
                if (curColor == null)
                {
                    return color;
                }
                switch (wordsInMatch[4])
                {
                    case "R": color = curColor.R.ToString(); break;
                    case "G": color = curColor.G.ToString(); break;
                    case "B": color = curColor.B.ToString(); break;
                    case "A": color = curColor.A.ToString(); break;
                }
                return color;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Prepares an object's InnerPag: it resolves menus and writes the child count at line
        /// index 2. For non-page objects whose text ends in a lone "}", that brace is replaced by a
        /// PropertyBag section holding all properties as one JSON object, followed by two closing
        /// braces. The property bag is also edited in place, and later stages in
        /// getCompleteObjInnerPag read those edits.
        /// </summary>
        private string getInnerPagWithNbChildren(ref Objet obj, ref Projet projet)
        {
            // A menu object that names a menu instance takes that menu's text, children and
            // properties. First throws when no menu has that name, which fails the whole
            // conversion.
            if (obj.Type == "LMSimpleMenu.DLL")
            {
                string curMenuInstanceName = obj.PropertyBag.FindValue("MenuInstanceName");
                if (curMenuInstanceName != "")
                {
                    var curMenu = projet.Menus.Where(menu => menu.InstanceName == curMenuInstanceName).First();
                    obj.InnerPag = curMenu.InnerPag;
                    foreach (var childMenu in curMenu.Children)
                    {
                        obj.Children.Add(new Objet(childMenu));
                    }
                    obj.PropertyBag.AddRange(curMenu.PropertyBag);
                }
            }
            string[] splitedInnerPage = obj.InnerPag.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            // Line index 2 holds the number of children, including any menu children just added.
            splitedInnerPage[2] = obj.Children.Count().ToString();
            if (splitedInnerPage[splitedInnerPage.Length - 1] == "}" && obj.Type != "LMPAGE.DLL")
            {
                splitedInnerPage[splitedInnerPage.Length - 1] = "PropertyBag{";
                if (obj.PropertyBag.Count > 0)
                {
                    //sets hyperlink color
                    if (obj.Type == "LMSimpleButton.DLL")
                    {
                        // Only buttons whose OrderPosition is null get this step. A palette color
                        // name in IconColor1 becomes an ARGB hex TextColor, while values already
                        // in ARGB form are left alone.
                        if (!obj.OrderPosition.HasValue)
                        {
                            var iconColor1 = obj.PropertyBag.FindByName("IconColor1").Value;
                            if (iconColor1.IndexOf("ARGB") <= -1)
                            {
                                foreach (PaletteColor color in projet.Palette.PaletteColors)
                                {
                                    if (color.Name == iconColor1)
                                    {
                                        // Each channel is padded to two hex digits, e.g. A=255,
                                        // R=10, G=0, B=200 gives "ARGB:FF0A00C8".
                                        obj.PropertyBag.SetValue("TextColor", "ARGB:" +
                                                                    color.A.ToString("X").PadLeft(2, '0') +
                                                                    color.R.ToString("X").PadLeft(2, '0') +
                                                                    color.G.ToString("X").PadLeft(2, '0') +
                                                                    color.B.ToString("X").PadLeft(2, '0')
                                        );
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    //replace wcx colors code
                    if (obj.Type == "LMOWEB.DLL" && obj.PropertyBag.FindValue("IsCustomCode") == "true")
                    {
                        // Matches tokens such as "__WC__COLOR__BackgroundColor1__R__", with
                        // optional ":" and ";" parts and up to two trailing "__"-terminated words.
                        // Each match is replaced through replaceColor.
                        string pattern = "__WC__([A-Z0-9]*?)__([A-Za-z0-9]*?)(?::(.*?))?(?:;(.*?))?__(?:([A-Za-z0-9]*?)__)?(?:([A-Za-z0-9]*)__)?";
                        var text = obj.PropertyBag.FindByName("TextText").Value;
                        if (text != null)
						{
							var palColors = projet.Palette.PaletteColors.ToList();
							text = Regex.Replace(text, pattern, match => replaceColor(match, palColors));
                            obj.PropertyBag.SetValue("TextText", text);

						}
                    }

                    //property bag
                    splitedInnerPage[splitedInnerPage.Length - 1] += Environment.NewLine + "{";
                    // Builds {"Name":value,...} with a comma before every entry after the first.
                    // JsonConvert.ToString quotes and escapes each value, so a value a"b is
                    // written as "a\"b".
                    for (int iPropBag = 0; iPropBag < obj.PropertyBag.Count; iPropBag++)
                    {
                        if (iPropBag != 0)
                        {
                            splitedInnerPage[splitedInnerPage.Length - 1] += ",";
                        }
                        if (obj.PropertyBag[iPropBag].Name == "DivBgImg" || obj.PropertyBag[iPropBag].Name == "imgFile")
                        {
                            // Query strings are stripped from image properties in the bag itself,
                            // so the LMIMG branch later reads the bare file name.
                            if (obj.PropertyBag[iPropBag].Value.Contains("?"))
                            {
                                obj.PropertyBag[iPropBag].Value = obj.PropertyBag[iPropBag].Value.Split('?')[0];
                            }
                        }
                        splitedInnerPage[splitedInnerPage.Length - 1] += "\"" + obj.PropertyBag[iPropBag].Name + "\":" + JsonConvert.ToString(obj.PropertyBag[iPropBag].Value);
                    }

                    if (obj.Type == "LMSimpleMenu.DLL")
                    {
                        // Menu children are sorted by their OrderPosition property using numeric
                        // ordering. Their properties are flattened into the parent's bag as
                        // "Element" + index + name, so the first child's entries start with
                        // "Element0".
                        obj.Children.Sort(delegate (Objet Child1, Objet Child2)
                        {
                            return m_orderPositionComparer.Compare(Child1.PropertyBag.FindValue("OrderPosition"), Child2.PropertyBag.FindValue("OrderPosition"));
                        });
                        for (int iChild = 0; iChild < obj.Children.Count; iChild++)
                        {
                            for (int iProp = 0; iProp < obj.Children[iChild].PropertyBag.Count; iProp++)
                            {
                                splitedInnerPage[splitedInnerPage.Length - 1] += ",";
                                splitedInnerPage[splitedInnerPage.Length - 1] += "\"Element" + iChild.ToString() + obj.Children[iChild].PropertyBag[iProp].Name + "\":" + JsonConvert.ToString(obj.Children[iChild].PropertyBag[iProp].Value);
                            }
                        }

                        //remove childs
                        splitedInnerPage[2] = "0";
                    }


                    splitedInnerPage[splitedInnerPage.Length - 1] += "}";
                }
                else
                {
                    // An empty property bag is written as "{}".
                    splitedInnerPage[splitedInnerPage.Length - 1] += Environment.NewLine + "{}";
                }
                splitedInnerPage[splitedInnerPage.Length - 1] += Environment.NewLine + "}";
                splitedInnerPage[splitedInnerPage.Length - 1] += Environment.NewLine + "}";
            }

            // Lines are rejoined with Environment.NewLine, which the LMIMG branch relies on when
            // it looks for the end of the image line.
            return String.Join(Environment.NewLine, splitedInnerPage);
        }

        /// <summary>
        /// Builds the full text for an object and, recursively, its descendants: the prepared and
        /// type-specific InnerPag, a dashed separator, then each child's full text in order.
        /// getInnerPagWithNbChildren must run first, because the type-specific steps read both its
        /// output and the property values it changed.
        /// </summary>
        private string getCompleteObjInnerPag(ref Objet obj, ref Projet projet)
        {
            obj.InnerPag = getInnerPagWithNbChildren(ref obj, ref projet);

            if (obj.Type == "LMPAGE.DLL")
            {
                obj.InnerPag = getPageInnerPag(ref obj);
            }
            else if (obj.Type == "LMOWEB.DLL")
            {
                obj.InnerPag = getObjWebTextInnerPag(ref obj);
            }
			else if (obj.Type == "LMIMG.DLL")
			{
				// The text must contain ".\images\" in any letter case, otherwise Substring
				// receives -1, throws, and fails the conversion. Everything before that path is
				// kept, and the path is replaced by imgFile or, when imgFile is empty, by the
				// first mask from GetMask.
				string beforeFileName = obj.InnerPag.Substring(0, obj.InnerPag.ToLower().IndexOf(".\\images\\"));
				string afterFileName = obj.InnerPag.Substring(obj.InnerPag.ToLower().IndexOf(".\\images\\"));
				string curFileName = obj.PropertyBag.FindByName("imgFile").Value;
                
                if(curFileName == "")
                {
                    List<string> masks = obj.GetMask();
					beforeFileName += masks[0];
				}
				else
				{
					beforeFileName += curFileName;
				}
				
                // Forward slashes become backslashes across the whole kept prefix, not only in the
                // file name.
                beforeFileName = beforeFileName.Replace("/", "\\");
				// Drops the rest of the original image line but keeps its newline and all
				// following lines.
				afterFileName = afterFileName.Substring(afterFileName.IndexOf(Environment.NewLine));
                obj.InnerPag = beforeFileName + afterFileName;
            }
			else if (obj.Type == "LMPANEL.DLL")
            {
                if (obj.InnerPag.Contains("m_BodyBGFilename"))
                {
                    // Removes each "m_BodyBGFilename entry, up to the first quote-comma after it,
                    // from the JSON property bag written earlier.
                    obj.InnerPag = Regex.Replace(obj.InnerPag, "\"m_BodyBGFilename.*?\",", "");
                }
            }

            string completeInnerPag = obj.InnerPag + Environment.NewLine + "-------------------------------------------------------------------------" + Environment.NewLine;

            List<Objet> childsObj;
            // When the parent has an OrderPosition value, children are ordered by their own
            // nullable OrderPosition, with nulls first. Otherwise they are ordered by the
            // OrderPosition string in each child's bag, using numeric ordering.
            if (obj.OrderPosition != null)
            {
                childsObj = obj.Children.OrderBy(t => t.OrderPosition).ToList();
            }
            else
            {
                childsObj = obj.Children.OrderBy(t => t.PropertyBag.FindValue("OrderPosition"), m_orderPositionComparer).ToList();
            }

            // Menus write no child blocks, because their children were already flattened into the
            // property bag.
            if (obj.Type == "LMSimpleMenu.DLL")
            {
                childsObj = new List<Objet>();
            }

            for (int i = 0; i < childsObj.Count; i++)
            {
                Objet child = childsObj[i];
                // Null entries in the child list are skipped.
                if (child != null)
                {
                    completeInnerPag += getCompleteObjInnerPag(ref child, ref projet);
                }
			}

            return completeInnerPag;
        }

        /// <summary>
        /// Builds the fixed header at the top of every .pag file: a title line, the project
        /// version, and a MASKCOLOR block pointing at the palette file that exportPalette writes
        /// into the same folder.
        /// </summary>
        private string getPagHeader(ref Projet projet)
        {
            string pagheader = "";
            pagheader += "DALSATIX-HYPERMEDIA PAGE" + Environment.NewLine;
            pagheader += "version : " + projet.Version + Environment.NewLine;
            pagheader += "-------------------------------------------------------------------------" + Environment.NewLine;
            pagheader += "MASKCOLOR {" + Environment.NewLine;
            pagheader += ".\\Palette.LMPAL" + Environment.NewLine;
            pagheader += "}" + Environment.NewLine;
            pagheader += "-------------------------------------------------------------------------" + Environment.NewLine;
            return pagheader;
        }

        /// <summary>
        /// Writes Palette.LMPAL as a MASKCOLOR block, one line per color: the name followed by A,
        /// R, G and B in decimal, e.g. "Blue 255 0 0 255". The file is overwritten on each run.
        /// </summary>
        private void exportPalette(List<PaletteColor> paletteColors, string projectDirPath)
        {
            StreamWriter palFile = new StreamWriter(projectDirPath + Path.DirectorySeparatorChar + "Palette.LMPAL", false);
            palFile.WriteLine("MASKCOLOR {");
            foreach (PaletteColor color in paletteColors)
            {
                palFile.WriteLine(color.Name + " " + color.A.ToString() + " " + color.R.ToString() + " " + color.G.ToString() + " " + color.B.ToString());
            }
            palFile.WriteLine("}");
            palFile.Flush();
            palFile.Close();
        }

        /// <summary>
        /// Reads wcx_template.lwc from the WcEmptyProject folder beside the running assembly, fills
        /// in the project version and default page name, then overwrites the project file with the
        /// result. A missing template throws and fails the conversion.
        /// </summary>
        private void exportLWC(ref Projet projet)
        {
			var currentExecDirPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string lwcTemplatePath = currentExecDirPath + Path.DirectorySeparatorChar + "WcEmptyProject" + Path.DirectorySeparatorChar + "wcx_template.lwc";
			string lwcTemplate = File.ReadAllText(lwcTemplatePath);
            lwcTemplate = lwcTemplate.Replace("WCX_STR_DEFAULT_VERSION", projet.Version);
            lwcTemplate = lwcTemplate.Replace("WCX_STR_DEFAULT_PAG", projet.DefaultPageName);
            File.WriteAllText(m_projectFilePath, lwcTemplate);
        }
	}
}
