/*
 * Fills a text template in memory and writes it as a PDF. LoadDocx first replaces the shared
 * static Document list with one Block per template line. InsertValue, InsertPicture and both
 * DeleteTableRow overloads then edit that list in place, and SaveAsPdf lays it out top to bottom
 * onto pages. Because the list is shared static state, LoadDocx has to run before the edits and
 * the save. The file helpers and Merger do not touch the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace ECATBuilder
{
    /// <summary>
    /// Fills a report template and writes it as PDF. This is a plain stand-in for the word-processing
    /// engine of the report: a template (ReportTemplet\*.templet) is a text file whose lines are
    /// paragraphs, except lines starting with '|', which are table rows with '|' between the cells;
    /// consecutive rows form one table. Placeholders such as {@value_1} are replaced as text, a
    /// picture is drawn where its placeholder stands, and the PDF is drawn through PDFsharp.
    /// One document is open at a time.
    /// </summary>
    public static class DocumentHelper
    {
        /// <summary>
        /// A paragraph has Text set and Cells null, and a table row has Cells set and Text null.
        /// Every method tells the two apart by testing Cells == null.
        /// </summary>
        private class Block
        {
            public string Text;
            public List<string> Cells;
            public Image Picture;
        }

        /// <summary>
        /// The document currently open. LoadDocx replaces it, the insert and delete methods change
        /// it, and SaveAsPdf reads it.
        /// </summary>
        private static List<Block> Document = new List<Block>();

        /// <summary>
        /// The sizes are in PDF points; the margin is taken from every side of the page, so the
        /// usable width is the page width minus 80.
        /// </summary>
        private const double PAGE_MARGIN = 40;
        private const double FONT_SIZE = 9;
        private const double CELL_PADDING = 3;

        public static void LoadDocx(string path)
        {
            // A new list is created rather than cleared, so a second load drops everything from
            // the previous document.
            Document = new List<Block>();
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.TrimEnd('\r');
                // Leading spaces before the '|' still make the line a table row.
                if (text.TrimStart().StartsWith("|"))
                {
                    // Trim('|') strips every leading and trailing pipe. For example, "| A | B |"
                    // gives the cells "A" and "B", and "||" gives a single empty cell.
                    string[] cells = text.Trim().Trim('|').Split('|');
                    Document.Add(new Block { Cells = cells.Select(c => c.Trim()).ToList() });
                }
                else
                {
                    Document.Add(new Block { Text = text });
                }
            }
        }

        /// <summary>
        /// Replaces the text everywhere in the document; a value may hold several lines.
        /// </summary>
        public static void InsertValue(string key, string value)
        {
            foreach (Block block in Document)
            {
                if (block.Cells == null)
                {
                    // A value containing '\n' stays in one block; Wrap breaks it into separate
                    // lines only when the PDF is drawn.
                    block.Text = block.Text.Replace(key, value);
                }
                else
                {
                    for (int i = 0; i < block.Cells.Count; i++)
                    {
                        block.Cells[i] = block.Cells[i].Replace(key, value);
                    }
                }
            }
        }

        public static void InsertPicture(string key, Image image)
        {
            foreach (Block block in Document)
            {
                // Only paragraphs are searched, so a picture key inside a table cell is ignored.
                // Every paragraph holding the key gets the image, replacing any earlier picture in
                // that block.
                if (block.Cells == null && block.Text.Contains(key))
                {
                    // The placeholder text is removed, so the rest of the paragraph still prints
                    // above the picture.
                    block.Text = block.Text.Replace(key, string.Empty);
                    block.Picture = image;
                }
            }
        }

        /// <summary>
        /// Removes the table row that holds the text and the count - 1 rows after it.
        /// </summary>
        public static void DeleteTableRow(string key, int count = 1)
        {
            // Only the first row with a cell containing the key is used, and the key is matched as
            // a substring.
            int index = Document.FindIndex(b => b.Cells != null && b.Cells.Exists(c => c.Contains(key)));
            if (index < 0)
            {
                return;
            }
            // Removing at the same index works because the later rows shift up. The loop stops at
            // the first paragraph or at the end of the list, so with rows at 5, 6 and 7 and count
            // 5, only three rows go.
            for (int i = 0; i < count && index < Document.Count && Document[index].Cells != null; i++)
            {
                Document.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes one row of a table, both counted from 0 in document order.
        /// </summary>
        public static void DeleteTableRow(int tableIndex, int rowIndex)
        {
            int table = -1;
            for (int i = 0; i < Document.Count; i++)
            {
                if (Document[i].Cells == null)
                {
                    continue;
                }
                // A row opens a new table when it is the first block or follows a paragraph, which
                // makes table a zero-based count of tables met so far.
                if (i == 0 || Document[i - 1].Cells == null)
                {
                    table++;
                }
                if (table == tableIndex)
                {
                    // i is the first row of the matched table, so rowIndex 0 removes that row. The
                    // method returns after the matched table whether or not a row was removed.
                    int row = i + rowIndex;
                    if (row < Document.Count && Document[row].Cells != null)
                    {
                        Document.RemoveAt(row);
                    }
                    return;
                }
            }
        }

        public static void DeleteDocument(string folder, string pattern)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }
            // The pattern takes the usual file wildcards, and subfolders are left untouched.
            foreach (string file in Directory.GetFiles(folder, pattern, SearchOption.TopDirectoryOnly))
            {
                File.Delete(file);
            }
        }

        public static void CopyFile(string source, string target)
        {
            // Passing true overwrites an existing target file.
            File.Copy(source, target, true);
        }

        /// <summary>
        /// Deletes the lock file ("~$" and the name) that an editor leaves beside an open document.
        /// </summary>
        public static void DeleteWordTempFile(string path)
        {
            // For example, "C:\r\a.docx" gives the lock file "C:\r\~$a.docx".
            string lockFile = Path.Combine(Path.GetDirectoryName(path), "~$" + Path.GetFileName(path));
            if (File.Exists(lockFile))
            {
                File.Delete(lockFile);
            }
        }

        public static void SaveAsPdf(string path)
        {
            // The resolver is a process-wide PDFsharp setting, so it is installed only when none
            // is set yet.
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new SystemFontResolver();
            }
            PdfDocument pdf = new PdfDocument();
            // The family name "Report" is what SystemFontResolver maps to its single font file.
            XFont font = new XFont("Report", FONT_SIZE);
            PdfPage page = null;
            XGraphics graphics = null;
            double y = 0;
            double width = 0;
            // The lambda writes to the captured page, graphics, width and y. It disposes the old
            // graphics before adding a page and moves y back to the top margin.
            Action newPage = () =>
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
                page = pdf.AddPage();
                graphics = XGraphics.FromPdfPage(page);
                width = page.Width.Point - 2 * PAGE_MARGIN;
                y = PAGE_MARGIN;
            };
            newPage();
            double lineHeight = font.GetHeight();

            foreach (Block block in Document)
            {
                if (block.Cells == null)
                {
                    foreach (string line in Wrap(graphics, font, block.Text, width))
                    {
                        // The page check runs for each wrapped line, so a long paragraph can
                        // continue on the next page. An empty paragraph still uses one line
                        // height, because Wrap returns one empty line for it.
                        if (y + lineHeight > page.Height.Point - PAGE_MARGIN)
                        {
                            newPage();
                        }
                        graphics.DrawString(line, font, XBrushes.Black, new XRect(PAGE_MARGIN, y, width, lineHeight), XStringFormats.TopLeft);
                        y += lineHeight;
                    }
                    if (block.Picture != null)
                    {
                        // Pictures are only shrunk, never enlarged. For example, a picture 1030
                        // wide in a width of 515 gets a scale of 0.5, and its height is halved
                        // too.
                        double scale = Math.Min(1, width / block.Picture.Width);
                        double height = block.Picture.Height * scale;
                        if (y + height > page.Height.Point - PAGE_MARGIN)
                        {
                            newPage();
                        }
                        using (MemoryStream stream = new MemoryStream())
                        {
                            // The image is re-encoded as PNG in memory so that XImage.FromStream
                            // can read it.
                            block.Picture.Save(stream, ImageFormat.Png);
                            stream.Position = 0;
                            graphics.DrawImage(XImage.FromStream(stream), PAGE_MARGIN, y, block.Picture.Width * scale, height);
                        }
                        // One empty line height is left below each picture.
                        y += height + lineHeight;
                    }
                    continue;
                }

                // Table row: the first cell takes a third of the width, the others share the rest.
                int count = block.Cells.Count;
                double[] cellWidths = new double[count];
                for (int i = 0; i < count; i++)
                {
                    // With four cells and a width of 515, the first cell is about 171.7 wide and
                    // each of the other three is 515 * 2 / 3 / 3, about 114.4.
                    cellWidths[i] = count == 1 ? width : (i == 0 ? width / 3 : width * 2 / 3 / (count - 1));
                }
                List<List<string>> cellLines = new List<List<string>>();
                for (int i = 0; i < count; i++)
                {
                    cellLines.Add(Wrap(graphics, font, block.Cells[i], cellWidths[i] - 2 * CELL_PADDING));
                }
                // The row is as tall as its longest wrapped cell. For example, two lines give 2 *
                // lineHeight + 6.
                int rowLines = Math.Max(1, cellLines.Max(l => l.Count));
                double rowHeight = rowLines * lineHeight + 2 * CELL_PADDING;
                // A row is never split: if it does not fit, the whole row moves to a new page.
                if (y + rowHeight > page.Height.Point - PAGE_MARGIN)
                {
                    newPage();
                }
                double x = PAGE_MARGIN;
                for (int i = 0; i < count; i++)
                {
                    graphics.DrawRectangle(XPens.Black, x, y, cellWidths[i], rowHeight);
                    for (int l = 0; l < cellLines[i].Count; l++)
                    {
                        graphics.DrawString(cellLines[i][l], font, XBrushes.Black,
                            new XRect(x + CELL_PADDING, y + CELL_PADDING + l * lineHeight, cellWidths[i] - 2 * CELL_PADDING, lineHeight), XStringFormats.TopLeft);
                    }
                    x += cellWidths[i];
                }
                y += rowHeight;
            }
            graphics.Dispose();
            pdf.Save(path);
        }

        /// <summary>
        /// Writes the pages of the files, in the given order, into one PDF.
        /// </summary>
        public static void Merger(string[] files, string path)
        {
            PdfDocument merged = new PdfDocument();
            foreach (string file in files)
            {
                // Import mode is what lets pages of one document be added to another.
                PdfDocument input = PdfReader.Open(file, PdfDocumentOpenMode.Import);
                foreach (PdfPage page in input.Pages)
                {
                    merged.AddPage(page);
                }
            }
            merged.Save(path);
        }

        /// <summary>
        /// Splits the text at its line breaks and wraps each line at word ends to the width.
        /// </summary>
        private static List<string> Wrap(XGraphics graphics, XFont font, string text, double width)
        {
            List<string> lines = new List<string>();
            // Removing '\r' makes "\r\n" and "\n" break the same way, and each empty paragraph
            // still yields one empty line.
            foreach (string paragraph in text.Replace("\r", string.Empty).Split('\n'))
            {
                string line = string.Empty;
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    // A line is only broken once it already holds text, so a single word wider
                    // than the width stays whole on its own line.
                    if (line.Length > 0 && graphics.MeasureString(candidate, font).Width > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// Gives PDFsharp one TrueType font of the system for all report text: Arial from the fonts
        /// folder, else DejaVu Sans.
        /// </summary>
        private class SystemFontResolver : IFontResolver
        {
            /// <summary>
            /// The files are tried in this order, and the first one that exists is used.
            /// </summary>
            private static readonly string[] Candidates =
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arial.ttf"),
                "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
            };

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                // Every family name, bold or not and italic or not, resolves to the same face, so
                // all report text shares one font.
                return new FontResolverInfo("Report");
            }

            public byte[] GetFont(string faceName)
            {
                foreach (string file in Candidates)
                {
                    if (File.Exists(file))
                    {
                        return File.ReadAllBytes(file);
                    }
                }
                // When neither file exists this exception comes out of SaveAsPdf while the font is
                // loaded.
                throw new FileNotFoundException("No TrueType font for the report", Candidates[0]);
            }
        }
    }
}
