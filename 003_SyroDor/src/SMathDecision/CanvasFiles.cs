/*
 * Reads and writes the sheet in three forms: the program's own .sm XML, an .xmcd worksheet whose
 * math is a tree of ml elements, and an HTML page. Loads and saves run inside LoadSave, which
 * holds the LoadSave status and turns I/O, XML and access errors into false. A load parses the
 * whole file first and only then calls BeginLoad to clear or keep the sheet. For .xmcd, region
 * text becomes a postfix EquImage array that ToML turns into elements, and ToImage with FromML
 * turns elements back into text; the operators table is used both ways. AppendInfo and ReadInfo
 * carry canvasInfo in both XML forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using NuLib;
using torronex;

namespace SMathDecision
{
    /// <summary>
    /// The sheet's files: .sm (the program's own XML), .xmcd (an XML worksheet whose math is
    /// apply/id/real elements) and an HTML page.
    /// </summary>
    public partial class CanvasControl
    {
        /// <summary>
        /// The URI bound to the ml prefix on the root of a saved .xmcd file. Reading matches
        /// elements by LocalName only, so a file with any namespace for these elements is read the
        /// same way.
        /// </summary>
        const string MathNamespace = "urn:syrodor:math";

        // The operators of an .xmcd expression: the operator, its operand count, its element.
        static readonly string[,] operators = {
            { "+", "2", "plus" }, { "-", "2", "minus" }, { "*", "2", "mult" }, { "/", "2", "div" },
            { "^", "2", "pow" }, { "-", "1", "neg" }, { "!", "1", "factorial" }, { "~", "1", "not" },
            { "≡", "2", "equal" }, { "≠", "2", "notEqual" }, { "<", "2", "lessThan" }, { ">", "2", "greaterThan" },
            { "≤", "2", "lessOrEqual" }, { "≥", "2", "greaterOrEqual" }, { "&", "2", "and" }, { "|", "2", "or" },
            { "¤", "2", "xor" }
        };

        /// <summary>
        /// Runs a load or a save with the LoadSave status; false when it fails. A load ends as
        /// any change does (and so is evaluated when autoReCalc is set).
        /// </summary>
        bool LoadSave(Action job, bool load)
        {
            Interrupt();
            // loadSave is set before SendStatus, so the status sent here already reports LoadSave.
            loadSave = true;
            SendStatus();
            try
            {
                // Only IOException, XmlException and UnauthorizedAccessException become false; any
                // other exception passes to the caller once the finally block has run.
                job();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (XmlException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            finally
            {
                // The finally block always clears the flag. A load calls Changed whether it
                // succeeded or not, and a save only resends the status.
                loadSave = false;
                if (load)
                    Changed();
                else
                    SendStatus();
            }
        }

        /// <summary>
        /// Starts the sheet anew (replace) or adds to it the regions of the file.
        /// </summary>
        void BeginLoad(bool replace)
        {
            Unfocus();
            if (replace)
            {
                // Replacing drops the regions, every language's metadata, and the undo and redo
                // history together.
                regions.Clear();
                canvasInfo.Clear();
                undo.Clear();
                redo.Clear();
            }
            else
                BeginEdit(false);
            // Existing regions are deselected, and new regions start with Selected false, so
            // nothing is selected after a load.
            foreach (CommonControl r in regions)
                r.Selected = false;
            // A sheet loaded anew matches its file and is unedited; regions added to a sheet make
            // it edited.
            edited = !replace;
            evalState = CtrlsEvalutionState.NotEvaluated;
        }

        static string ColorText(Color color)
        {
            // ColorTranslator.ToHtml drops the alpha channel, and ReadColor reads its output back
            // with FromHtml.
            return ColorTranslator.ToHtml(color);
        }

        static Color ReadColor(XmlElement element, string name, Color value)
        {
            // A missing attribute keeps the value passed in, which OpenXML passes as the region's
            // current color.
            return element.HasAttribute(name) ? ColorTranslator.FromHtml(element.GetAttribute(name)) : value;
        }

        static int ReadInt(XmlElement element, string name)
        {
            // A missing attribute gives an empty string, and Int32.Parse then throws
            // FormatException.
            return Int32.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        void AppendInfo(XmlElement root)
        {
            // Writes one metadata element per language key, with the key in its lang attribute.
            foreach (DictionaryEntry entry in canvasInfo)
            {
                CanvasInfo info = (CanvasInfo)entry.Value;
                XmlElement element = root.OwnerDocument.CreateElement("metadata");
                element.SetAttribute("lang", (string)entry.Key);
                string[,] fields = { { "title", info.Title }, { "description", info.Description }, { "author", info.Author },
                    { "company", info.Company }, { "keywords", info.Keywords } };
                for (int i = 0; i < fields.GetLength(0); i++)
                    element.AppendChild(root.OwnerDocument.CreateElement(fields[i, 0])).InnerText = fields[i, 1] ?? "";
                root.AppendChild(element);
            }
        }

        void ReadInfo(XmlDocument doc)
        {
            // Only direct children of the root named metadata are read, and other elements are
            // ignored.
            foreach (XmlElement element in doc.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "metadata"))
            {
                Func<string, string> field = name =>
                {
                    XmlElement child = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
                    // A missing field reads as an empty string.
                    return child == null ? "" : child.InnerText;
                };
                // The key is upper-cased and overwrites any entry of that language. When regions
                // are added to a sheet, canvasInfo is not cleared, so languages that are not in
                // the file keep their entries, and a later metadata element of the same language
                // wins.
                canvasInfo[element.GetAttribute("lang").ToUpper()] = new CanvasInfo(field("title"), field("description"), field("author"), field("company"), field("keywords"));
            }
        }

        static void Save(XmlDocument doc, string file)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // The file is written as indented UTF-8 without a byte order mark.
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(file, settings))
                doc.Save(writer);
        }

        #region .sm

        /// <summary>
        /// Reads a .sm file: replace starts the sheet anew, otherwise its regions are added.
        /// </summary>
        public bool OpenXML(string file, bool replace)
        {
            return LoadSave(() =>
            {
                XmlDocument doc = new XmlDocument();
                // The document is loaded before BeginLoad, so a file that cannot be read or parsed
                // leaves the sheet as it was.
                doc.Load(file);
                BeginLoad(replace);
                // The root's style attribute is "w" for style 1 and anything else counts as 0.
                // TranslateFunctions gets both the file's style and the sheet's style.
                int fileStyle = doc.DocumentElement.GetAttribute("style") == "w" ? 1 : 0;
                // Only direct math children of the root become regions. They are appended after
                // the existing ones at their saved positions, so added regions can overlap the old
                // ones.
                foreach (XmlElement element in doc.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "math"))
                {
                    MathControl region = new MathControl();
                    region.Text = TranslateFunctions(element.InnerText, fileStyle, style);
                    region.Location = new Point(ReadInt(element, "left"), ReadInt(element, "top"));
                    region.FontHeight = ReadInt(element, "fontsize");
                    region.TextColor = ReadColor(element, "textcolor", region.TextColor);
                    region.SelectedTextColor = ReadColor(element, "selectedtextcolor", region.SelectedTextColor);
                    region.BackColor = ReadColor(element, "backcolor", region.BackColor);
                    region.SelectedBackColor = ReadColor(element, "selectedbackcolor", region.SelectedBackColor);
                    region.Border = element.GetAttribute("border") == "true";
                    regions.Add(region);
                }
                ReadInfo(doc);
            }, true);
        }

        /// <summary>
        /// Writes the sheet (all) or its selected regions to a .sm file; writing the whole sheet
        /// leaves it unedited.
        /// </summary>
        public bool SaveToXML(string file, bool all)
        {
            return LoadSave(() =>
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("worksheet");
                doc.AppendChild(root);
                root.SetAttribute("version", "1");
                // The current style is recorded so that OpenXML can pass it to TranslateFunctions.
                root.SetAttribute("style", style == 1 ? "w" : "e");
                AppendInfo(root);
                // Empty regions are never written. When all is false, only the whole-selected
                // regions are written.
                foreach (MathControl region in regions.OfType<MathControl>().Where(r => r.Text.Length > 0 && (all || r.Selected)))
                {
                    XmlElement element = doc.CreateElement("math");
                    element.SetAttribute("left", region.Location.X.ToString(CultureInfo.InvariantCulture));
                    element.SetAttribute("top", region.Location.Y.ToString(CultureInfo.InvariantCulture));
                    element.SetAttribute("fontsize", region.FontHeight.ToString(CultureInfo.InvariantCulture));
                    element.SetAttribute("textcolor", ColorText(region.TextColor));
                    element.SetAttribute("selectedtextcolor", ColorText(region.SelectedTextColor));
                    element.SetAttribute("backcolor", ColorText(region.BackColor));
                    element.SetAttribute("selectedbackcolor", ColorText(region.SelectedBackColor));
                    element.SetAttribute("border", region.Border ? "true" : "false");
                    element.InnerText = region.Text;
                    root.AppendChild(element);
                }
                Save(doc, file);
                // Saving only the selection leaves the edited flag as it was.
                if (all)
                    edited = false;
            }, false);
        }

        #endregion

        #region .xmcd

        /// <summary>
        /// Reads an .xmcd file into a new sheet. Regions it cannot read are left out, and then
        /// the text of Error.XMCDFileCanNotBeFullyParsed is shown after the rest is loaded.
        /// </summary>
        public bool OpenXMCD(string file)
        {
            // partly is set inside the job and read after LoadSave returns, so the message box
            // appears after the status has been restored.
            bool partly = false;
            bool result = LoadSave(() =>
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                BeginLoad(true);
                // Region elements are found at any depth of the document by their local name.
                foreach (XmlElement element in doc.GetElementsByTagName("*").OfType<XmlElement>().Where(e => e.LocalName == "region"))
                {
                    // Each region has its own try block: a region that fails for any reason but
                    // IOException is skipped, partly is set, and the loop goes on.
                    try
                    {
                        XmlElement math = Children(element).First(e => e.LocalName == "math");
                        MathControl region = new MathControl();
                        // Single throws unless the math element has exactly one child element.
                        region.Text = FromML(Children(math).Single());
                        // Coordinates are parsed as doubles and truncated, so "12.7" becomes 12.
                        region.Location = new Point((int)double.Parse(element.GetAttribute("left"), CultureInfo.InvariantCulture),
                            (int)double.Parse(element.GetAttribute("top"), CultureInfo.InvariantCulture));
                        // The file gives no font size, so every region gets
                        // LangSelection.fontsize_ISO.
                        region.FontHeight = LangSelection.fontsize_ISO;
                        regions.Add(region);
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        partly = true;
                    }
                }
                ReadInfo(doc);
            }, true);
            if (partly)
                MessageBox.Show(SSException.GetErrorText(Error.XMCDFileCanNotBeFullyParsed));
            return result;
        }

        /// <summary>
        /// Writes the sheet to an .xmcd file. A region whose expression has no .xmcd form is left
        /// out, and then the text of Error.XMCDFileCanNotBeFullySaved is shown after the rest is
        /// written.
        /// </summary>
        public bool SaveToXMCD(string file)
        {
            bool partly = false;
            bool result = LoadSave(() =>
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("worksheet");
                doc.AppendChild(root);
                root.SetAttribute("xmlns:ml", MathNamespace);
                XmlElement list = doc.CreateElement("regions");
                root.AppendChild(list);
                // id is raised before ToML can throw, so a region that fails still uses a number.
                // For example, if the second of three regions fails, the file holds region-id 1
                // and 3.
                int id = 0;
                foreach (MathControl region in regions.OfType<MathControl>().Where(r => r.Text.Length > 0))
                {
                    try
                    {
                        XmlElement element = doc.CreateElement("region");
                        element.SetAttribute("region-id", (++id).ToString(CultureInfo.InvariantCulture));
                        element.SetAttribute("left", region.Location.X.ToString(CultureInfo.InvariantCulture));
                        element.SetAttribute("top", region.Location.Y.ToString(CultureInfo.InvariantCulture));
                        // Width and height come from CommonControl.Size: the measured display text
                        // plus Padding on each side.
                        element.SetAttribute("width", region.Size.Width.ToString(CultureInfo.InvariantCulture));
                        element.SetAttribute("height", region.Size.Height.ToString(CultureInfo.InvariantCulture));
                        XmlElement math = doc.CreateElement("math");
                        // The region element joins the list only after ToML succeeds, so a failing
                        // region leaves nothing in the file.
                        math.AppendChild(ToML(doc, region.Text));
                        element.AppendChild(math);
                        list.AppendChild(element);
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        partly = true;
                    }
                }
                AppendInfo(root);
                Save(doc, file);
                // The sheet is marked unedited even when some regions were left out.
                edited = false;
            }, false);
            if (partly)
                MessageBox.Show(SSException.GetErrorText(Error.XMCDFileCanNotBeFullySaved));
            return result;
        }

        static IEnumerable<XmlElement> Children(XmlElement element)
        {
            // Text, comment and whitespace nodes are skipped, so indentation in a file does not
            // count as a child.
            return element.ChildNodes.OfType<XmlElement>();
        }

        /// <summary>
        /// A region's text as a define, an eval (numeric), a symEval (symbolic) or a bare
        /// expression.
        /// </summary>
        static XmlElement ToML(XmlDocument doc, string text)
        {
            // The text is never empty here, because both callers skip empty regions. A last '='
            // makes an eval element and a last '—' makes a symEval element around the expression
            // without that mark.
            char last = text[text.Length - 1];
            if (last == '=' || last == '—')
            {
                XmlElement eval = doc.CreateElement("ml", last == '=' ? "eval" : "symEval", MathNamespace);
                eval.AppendChild(ToML(doc, new String2ArrayOfEquImage().Convert(text.Substring(0, text.Length - 1))));
                return eval;
            }
            // The image is postfix, so its last token is the root of the expression.
            EquImage[] image = new String2ArrayOfEquImage().Convert(text);
            EquImage top = image[image.Length - 1];
            if (top.Type != EquType.Operator || top.Text != ":")
                return ToML(doc, image);
            // Localizer splits the operands of the ":" token into the left and the right side.
            OPZAlg[] sides = OPZAlg.Localizer(image, image.Length - 1);
            XmlElement define = doc.CreateElement("ml", "define", MathNamespace);
            EquImage name = sides[0].arr[sides[0].arr.Length - 1];
            // For example, a left side whose image is x y f, with f a function of two children,
            // becomes function(id f, boundVars(id x, id y)).
            if (name.Type == EquType.Function)
            {
                // A function: its name and its parameters (boundVars).
                XmlElement function = doc.CreateElement("ml", "function", MathNamespace);
                function.AppendChild(ToML(doc, new EquImage[] { new EquImage(name.Text, EquType.Operand, 0) }));
                XmlElement bound = doc.CreateElement("ml", "boundVars", MathNamespace);
                foreach (OPZAlg argument in OPZAlg.Localizer(sides[0].arr, sides[0].arr.Length - 1))
                    bound.AppendChild(ToML(doc, argument.arr));
                function.AppendChild(bound);
                define.AppendChild(function);
            }
            else
                define.AppendChild(ToML(doc, sides[0].arr));
            // The right side follows the left one, which is the order FromML reads them in.
            define.AppendChild(ToML(doc, sides[1].arr));
            return define;
        }

        /// <summary>
        /// The element of the tree that ends with the image's last token.
        /// </summary>
        static XmlElement ToML(XmlDocument doc, EquImage[] image)
        {
            EquImage top = image[image.Length - 1];
            if (top.Type == EquType.Operand)
            {
                // "i" is always written as an id, even if IsNumber accepts it.
                bool number = top.Text != "i" && MathMethods.IsNumber(top.Text);
                XmlElement operand = doc.CreateElement("ml", number ? "real" : "id", MathNamespace);
                // The sheet's decimal separator becomes '.'. With sep ',' the text "2,5" is
                // written as real "2.5", and ToImage reverses this.
                operand.InnerText = number ? top.Text.Replace(LangSelection.sep, '.') : top.Text;
                return operand;
            }
            OPZAlg[] arguments = OPZAlg.Localizer(image, image.Length - 1);
            // A bracket token becomes parens, and every other non-operand becomes apply.
            XmlElement result = doc.CreateElement("ml", top.Type == EquType.Bracket ? "parens" : "apply", MathNamespace);
            // The element the operands go into: a function with several has them in a sequence.
            XmlElement parent = result;
            // A function writes its name as an id first. With one argument it gives apply(id sin,
            // id x); with several the arguments go into a sequence, as in apply(id g, sequence(id
            // a, id b)).
            if (top.Type == EquType.Function)
            {
                result.AppendChild(ToML(doc, new EquImage[] { new EquImage(top.Text, EquType.Operand, 0) }));
                if (arguments.Length > 1)
                    parent = (XmlElement)result.AppendChild(doc.CreateElement("ml", "sequence", MathNamespace));
            }
            else if (top.Type == EquType.Operator)
            {
                int i = 0;
                // Both the symbol and the operand count must match, so "-" with one child becomes
                // neg and with two becomes minus.
                while (i < operators.GetLength(0) && (operators[i, 0] != top.Text || operators[i, 1] != top.ChildCount.ToString()))
                    i++;
                // An operator missing from the table throws, and SaveToXMCD then leaves the region
                // out.
                if (i == operators.GetLength(0))
                    throw new SSException(Error.XMCDFileCanNotBeFullySaved);
                result.AppendChild(doc.CreateElement("ml", operators[i, 2], MathNamespace));
            }
            foreach (OPZAlg argument in arguments)
                parent.AppendChild(ToML(doc, argument.arr));
            return result;
        }

        /// <summary>
        /// The region text of the math of an .xmcd region.
        /// </summary>
        static string FromML(XmlElement element)
        {
            List<XmlElement> children = Children(element).ToList();
            switch (element.LocalName)
            {
                case "define":
                    List<EquImage> left = new List<EquImage>();
                    // A function definition is rebuilt in postfix order: each bound variable, then
                    // the function token counting them.
                    if (children[0].LocalName == "function")
                    {
                        List<XmlElement> parts = Children(children[0]).ToList();
                        List<XmlElement> bound = Children(parts[1]).ToList();
                        foreach (XmlElement variable in bound)
                            left.AddRange(ToImage(variable));
                        left.Add(new EquImage(parts[0].InnerText, EquType.Function, bound.Count));
                    }
                    else
                        left.AddRange(ToImage(children[0]));
                    // The left and right sides are joined by ":", the mark ToML looks for.
                    return Infix(left.ToArray()) + ":" + Infix(ToImage(children[1]).ToArray());
                case "eval":
                    return Infix(ToImage(children.Single()).ToArray()) + "=";
                case "symEval":
                    return Infix(ToImage(children.Single()).ToArray()) + "—";
                // Any other element is read as a bare expression. A name that ToImage does not
                // know throws.
                default:
                    return Infix(ToImage(element).ToArray());
            }
        }

        static string Infix(EquImage[] image)
        {
            // Turns a postfix image back into the region's infix text.
            return new ArrayOfEquImage2String().Convert(image);
        }

        /// <summary>
        /// The postfix image of an .xmcd expression; an element it does not know throws.
        /// </summary>
        static List<EquImage> ToImage(XmlElement element)
        {
            List<XmlElement> children = Children(element).ToList();
            List<EquImage> result = new List<EquImage>();
            switch (element.LocalName)
            {
                case "real":
                    // '.' is turned back into the sheet's decimal separator, the reverse of ToML.
                    result.Add(new EquImage(element.InnerText.Trim().Replace('.', LangSelection.sep), EquType.Operand, 0));
                    return result;
                case "id":
                    result.Add(new EquImage(element.InnerText.Trim(), EquType.Operand, 0));
                    return result;
                case "parens":
                    result.AddRange(ToImage(children.Single()));
                    // The bracket token follows its single operand, the postfix form that ToML
                    // reads.
                    result.Add(new EquImage("(", EquType.Bracket, 1));
                    return result;
                case "apply":
                    // The first child of apply names the function or operator, and the rest are
                    // its operands.
                    List<XmlElement> arguments = children.Skip(1).ToList();
                    if (children[0].LocalName == "id")
                    {
                        // A lone sequence is unwrapped, so apply(id g, sequence(a, b)) gives the
                        // image a b g with g counting 2 arguments.
                        if (arguments.Count == 1 && arguments[0].LocalName == "sequence")
                            arguments = Children(arguments[0]).ToList();
                        foreach (XmlElement argument in arguments)
                            result.AddRange(ToImage(argument));
                        result.Add(new EquImage(children[0].InnerText.Trim(), EquType.Function, arguments.Count));
                        return result;
                    }
                    // An operator element is matched by its name and its operand count, the
                    // reverse of the lookup in ToML.
                    for (int i = 0; i < operators.GetLength(0); i++)
                        if (operators[i, 2] == children[0].LocalName && operators[i, 1] == arguments.Count.ToString())
                        {
                            foreach (XmlElement argument in arguments)
                                result.AddRange(ToImage(argument));
                            result.Add(new EquImage(operators[i, 0], EquType.Operator, arguments.Count));
                            return result;
                        }
                    // An unknown head element, or an operand count that is not in the table, falls
                    // through to the throw.
                    break;
            }
            throw new SSException(Error.XMCDFileCanNotBeFullyParsed);
        }

        #endregion

        #region HTML

        /// <summary>
        /// Writes one page with each region's text and answer where the region stands.
        /// </summary>
        public void ExportHTML(string file)
        {
            // A language without metadata, or one with an empty title, uses title[0] instead.
            CanvasInfo info = (CanvasInfo)canvasInfo[textLang];
            string name = info != null && !String.IsNullOrEmpty(info.Title) ? info.Title : title[0];
            StringBuilder html = new StringBuilder();
            html.AppendLine("<!DOCTYPE html>");
            html.AppendLine("<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(name) + "</title></head>");
            html.AppendLine("<body style=\"position:relative\">");
            foreach (MathControl region in regions.OfType<MathControl>().Where(r => r.Text.Length > 0))
            {
                // Color.FromArgb(ToArgb()) strips a color's name, so ToHtml writes #RRGGBB instead
                // of a system color name. Positions are in pixels and the size in points, as
                // FontHeight is.
                html.Append("<div style=\"position:absolute;white-space:pre;font-family:sans-serif;left:" + region.Location.X + "px;top:" + region.Location.Y
                    + "px;font-size:" + region.FontHeight + "pt;color:" + ColorTranslator.ToHtml(Color.FromArgb(region.TextColor.ToArgb()))
                    + ";background:" + ColorTranslator.ToHtml(Color.FromArgb(region.BackColor.ToArgb())) + "\">");
                html.Append(WebUtility.HtmlEncode(region.Text));
                // An error text replaces the answer and is drawn in the warning color. An answer
                // follows the region text with no space between them.
                if (region.ErrorText != null)
                    html.Append(" <span style=\"color:" + ColorTranslator.ToHtml(Color.FromArgb(region.WarningColor.ToArgb())) + "\">"
                        + WebUtility.HtmlEncode(region.ErrorText) + "</span>");
                else if (region.Answer != null)
                    html.Append(WebUtility.HtmlEncode(region.Answer));
                html.AppendLine("</div>");
            }
            html.AppendLine("</body></html>");
            // The page is written without LoadSave, so its exceptions go straight to the caller
            // and the status does not change.
            File.WriteAllText(file, html.ToString(), new UTF8Encoding(false));
        }

        #endregion
    }
}
